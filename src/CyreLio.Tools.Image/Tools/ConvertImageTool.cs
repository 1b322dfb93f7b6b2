/*
 * A tool that rewrites the input image in another format. It asks for a save path named after the
 * input with a "converted" suffix and the selected extension, then re-encodes through the shared
 * Convert routine. It records the output path only when the user picks a file.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.Tools;

public partial class ConvertImageTool : ToolBase
{
    public ConvertImageTool() : base(
        id: "image.convert-format",
        category: "image",
        displayName: "Convert Image Format",
        description: "Convert images between PNG, JPEG, WEBP, etc.",
        icon: "\uE740",
        position: 4)
    {
    }

    /// <summary>
    /// PNG at quality 90 by default; changes run OnOptionsChanged through the generated hooks.
    /// </summary>
    [ObservableProperty]
    private string _selectedFormat = "png";

    [ObservableProperty]
    private int _quality = 90;

    partial void OnSelectedFormatChanged(string value) => OnOptionsChanged();
    partial void OnQualityChanged(int value) => OnOptionsChanged();

    [RelayCommand(CanExecute = nameof(CanRun))]
    private async Task ConvertAsync()
    {
        await RunAsync(async () =>
        {
            // "cat.jpg" with "webp" suggests "cat-converted.webp". Only the selected format and
            // the "All files" filter are offered.
            var output = await Host!.PickSaveFileAsync(
                Tr("PickSaveImage", "Save converted image"),
                ImageToolHelpers.SuggestName(InputPath, "converted", SelectedFormat),
                new[]
                {
                    new FilePickerFilter(SelectedFormat.ToUpperInvariant(), new[] { SelectedFormat }),
                    ImageToolHelpers.ImageFilters[^1]
                });
            if (output is null) { return; }

            // The selected format, not the extension the user types, decides the encoder.
            SkiaImageProcessor.Convert(InputPath!, output, SelectedFormat, Quality);
            OutputPath = output;
        }, (ex) => Tr("ConvertFailed", $"Convert failed: {ex.Message}", ex.Message));
    }
}
