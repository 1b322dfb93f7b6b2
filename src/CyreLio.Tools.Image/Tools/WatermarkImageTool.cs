/*
 * A tool that stamps a line of text onto the input image. Text, position label, opacity and font
 * size go to the Watermark routine. That routine draws a dark offset copy and then a white copy at
 * the same alpha, and the result is written to a path the user picks.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.Tools;

public partial class WatermarkImageTool : ToolBase
{
    public WatermarkImageTool() : base(
        id: "image.watermark",
        category: "image",
        displayName: "Add Watermark",
        description: "Add a text watermark with position and opacity controls.",
        icon: "\uE70D",
        position: 7)
    {
    }

    [ObservableProperty]
    private string _text = "Confidential";

    /// <summary>
    /// The label must match one of the processor's position cases exactly; anything else lands at
    /// the bottom right.
    /// </summary>
    [ObservableProperty]
    private string _position = "Bottom-right";

    /// <summary>
    /// 0.4 becomes alpha 102 of 255; values outside 0–1 are clamped.
    /// </summary>
    [ObservableProperty]
    private double _opacity = 0.4;

    /// <summary>
    /// The font size also sets the edge margin, 0.6 × 36 = 21.6 pixels by default.
    /// </summary>
    [ObservableProperty]
    private int _fontSize = 36;

    [ObservableProperty]
    private string _selectedFormat = "png";

    [ObservableProperty]
    private int _quality = 90;

    partial void OnTextChanged(string value) => OnOptionsChanged();
    partial void OnPositionChanged(string value) => OnOptionsChanged();
    partial void OnOpacityChanged(double value) => OnOptionsChanged();
    partial void OnFontSizeChanged(int value) => OnOptionsChanged();
    partial void OnSelectedFormatChanged(string value) => OnOptionsChanged();
    partial void OnQualityChanged(int value) => OnOptionsChanged();

    [RelayCommand(CanExecute = nameof(CanRun))]
    private async Task ApplyAsync()
    {
        await RunAsync(async () =>
        {
            // "cat.png" suggests "cat-watermarked.png"; encoding follows SelectedFormat.
            var output = await Host!.PickSaveFileAsync(
                Tr("PickSaveImage", "Save watermarked image"),
                ImageToolHelpers.SuggestName(InputPath, "watermarked"),
                ImageToolHelpers.ImageFilters);
            if (output is null) { return; }

            SkiaImageProcessor.Watermark(InputPath!, output, Text, Position, Opacity, FontSize, SelectedFormat, Quality);
            OutputPath = output;
        }, (ex) => Tr("WatermarkFailed", $"Watermark failed: {ex.Message}", ex.Message));
    }
}
