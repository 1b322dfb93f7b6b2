/*
 * A tool that crops the input image, either to a manual rectangle or to a centred region with a
 * named ratio. After a save path is confirmed, SelectedAspect picks the route: "Custom" or any
 * text that does not parse as "w:h" uses X, Y, Width and Height. A parsable ratio ignores them and
 * calls CropToAspect.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.Tools;

public partial class CropImageTool : ToolBase
{
    public CropImageTool() : base(
        id: "image.crop",
        category: "image",
        displayName: "Crop Image",
        description: "Crop an image by x, y, width, and height.",
        icon: "\uE7A8",
        position: 2)
    {
    }

    /// <summary>
    /// The rectangle starts at the origin with a 256x256 size. Every option change calls
    /// OnOptionsChanged.
    /// </summary>
    [ObservableProperty]
    private int _x = 0;

    [ObservableProperty]
    private int _y = 0;

    [ObservableProperty]
    private int _width = 256;

    [ObservableProperty]
    private int _height = 256;

    [ObservableProperty]
    private string _selectedAspect = "Custom";

    [ObservableProperty]
    private string _selectedFormat = "png";

    [ObservableProperty]
    private int _quality = 90;

    partial void OnXChanged(int value) => OnOptionsChanged();
    partial void OnYChanged(int value) => OnOptionsChanged();
    partial void OnWidthChanged(int value) => OnOptionsChanged();
    partial void OnHeightChanged(int value) => OnOptionsChanged();
    partial void OnSelectedAspectChanged(string value) => OnOptionsChanged();
    partial void OnSelectedFormatChanged(string value) => OnOptionsChanged();
    partial void OnQualityChanged(int value) => OnOptionsChanged();

    [RelayCommand(CanExecute = nameof(CanRun))]
    private async Task CropAsync()
    {
        await RunAsync(async () =>
        {
            // The suggested name keeps the input extension, e.g. "cat.jpg" gives
            // "cat-cropped.jpg", but the saved bytes follow SelectedFormat.
            var output = await Host!.PickSaveFileAsync(
                Tr("PickSaveImage", "Save cropped image"),
                ImageToolHelpers.SuggestName(InputPath, "cropped"),
                ImageToolHelpers.ImageFilters);
            if (output is null) { return; }

            if (SelectedAspect == "Custom")
            {
                SkiaImageProcessor.Crop(InputPath!, output, X, Y, Width, Height, SelectedFormat, Quality);
            }
            else
            {
                // A value such as "16:9" splits into two numbers and gives a centred crop at that
                // ratio.
                var parts = SelectedAspect.Split(':');
                if (parts.Length == 2 && double.TryParse(parts[0], out var w) && double.TryParse(parts[1], out var h))
                {
                    SkiaImageProcessor.CropToAspect(InputPath!, output, w, h, SelectedFormat, Quality);
                }
                else
                {
                    // Labels that do not parse as two numbers fall back to the manual rectangle
                    // rather than failing.
                    SkiaImageProcessor.Crop(InputPath!, output, X, Y, Width, Height, SelectedFormat, Quality);
                }
            }
            OutputPath = output;
        }, (ex) => Tr("CropFailed", $"Crop failed: {ex.Message}", ex.Message));
    }
}
