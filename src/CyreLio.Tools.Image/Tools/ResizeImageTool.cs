/*
 * A tool that scales the input image, either to pixel dimensions or by a percentage. SelectedMode
 * "Pixels" routes to Resize; any other mode routes to ResizePercent. Output goes to a path the
 * user picks.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.Tools;

public partial class ResizeImageTool : ToolBase
{
    public ResizeImageTool() : base(
        id: "image.resize",
        category: "image",
        displayName: "Resize Image",
        description: "Scale an image by pixel width/height or percent, with optional aspect-ratio lock.",
        icon: "\uE799",
        position: 1)
    {
    }

    /// <summary>
    /// With MaintainAspectRatio on, Height has no effect in pixel mode, because the processor
    /// derives it from Width.
    /// </summary>
    [ObservableProperty]
    private string _selectedMode = "Pixels";

    [ObservableProperty]
    private int _width = 256;

    [ObservableProperty]
    private int _height = 256;

    [ObservableProperty]
    private double _percent = 50;

    [ObservableProperty]
    private bool _maintainAspectRatio = true;

    [ObservableProperty]
    private string _selectedFormat = "png";

    [ObservableProperty]
    private int _quality = 90;

    partial void OnSelectedModeChanged(string value) => OnOptionsChanged();
    partial void OnWidthChanged(int value) => OnOptionsChanged();
    partial void OnHeightChanged(int value) => OnOptionsChanged();
    partial void OnPercentChanged(double value) => OnOptionsChanged();
    partial void OnMaintainAspectRatioChanged(bool value) => OnOptionsChanged();
    partial void OnSelectedFormatChanged(string value) => OnOptionsChanged();
    partial void OnQualityChanged(int value) => OnOptionsChanged();

    [RelayCommand(CanExecute = nameof(CanRun))]
    private async Task ResizeAsync()
    {
        await RunAsync(async () =>
        {
            // The suggestion keeps the input extension, e.g. "cat.png" gives "cat-resized.png";
            // the encoder still follows SelectedFormat.
            var output = await Host!.PickSaveFileAsync(
                Tr("PickSaveImage", "Save resized image"),
                ImageToolHelpers.SuggestName(InputPath, "resized"),
                ImageToolHelpers.ImageFilters);
            if (output is null) { return; }

            if (SelectedMode == "Pixels")
            {
                SkiaImageProcessor.Resize(InputPath!, output, Width, Height, MaintainAspectRatio, SelectedFormat, Quality);
            }
            else
            {
                // Percent mode ignores Width, Height and the aspect lock; 50 halves both sides.
                SkiaImageProcessor.ResizePercent(InputPath!, output, Percent, SelectedFormat, Quality);
            }
            OutputPath = output;
        }, (ex) => Tr("ResizeFailed", $"Resize failed: {ex.Message}", ex.Message));
    }
}
