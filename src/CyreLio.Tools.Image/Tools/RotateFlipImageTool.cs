/*
 * A tool that rotates and mirrors the input image. The chosen rotation and flip flags go straight
 * to RotateFlip, which swaps the output width and height only for 90 and 270. The result is
 * written to a path the user picks.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.Tools;

public partial class RotateFlipImageTool : ToolBase
{
    public RotateFlipImageTool() : base(
        id: "image.rotate-flip",
        category: "image",
        displayName: "Rotate & Flip",
        description: "Rotate image by ±90°/180°, and flip horizontally or vertically.",
        icon: "\uE76E",
        position: 6)
    {
    }

    /// <summary>
    /// Rotation is passed as degrees without being checked, so values other than 90 or 270 keep the
    /// source size and clip the corners.
    /// </summary>
    [ObservableProperty]
    private int _rotation = 0;

    [ObservableProperty]
    private bool _flipHorizontal = false;

    [ObservableProperty]
    private bool _flipVertical = false;

    [ObservableProperty]
    private string _selectedFormat = "png";

    [ObservableProperty]
    private int _quality = 90;

    partial void OnRotationChanged(int value) => OnOptionsChanged();
    partial void OnFlipHorizontalChanged(bool value) => OnOptionsChanged();
    partial void OnFlipVerticalChanged(bool value) => OnOptionsChanged();
    partial void OnSelectedFormatChanged(string value) => OnOptionsChanged();
    partial void OnQualityChanged(int value) => OnOptionsChanged();

    [RelayCommand(CanExecute = nameof(CanRun))]
    private async Task ApplyAsync()
    {
        await RunAsync(async () =>
        {
            // "cat.png" suggests "cat-transformed.png"; encoding follows SelectedFormat.
            var output = await Host!.PickSaveFileAsync(
                Tr("PickSaveImage", "Save transformed image"),
                ImageToolHelpers.SuggestName(InputPath, "transformed"),
                ImageToolHelpers.ImageFilters);
            if (output is null) { return; }

            SkiaImageProcessor.RotateFlip(InputPath!, output, Rotation, FlipHorizontal, FlipVertical, SelectedFormat, Quality);
            OutputPath = output;
        }, (ex) => Tr("RotateFlipFailed", $"Rotate/Flip failed: {ex.Message}", ex.Message));
    }
}
