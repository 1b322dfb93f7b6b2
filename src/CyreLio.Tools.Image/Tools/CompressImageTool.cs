/*
 * A tool that re-encodes the chosen input image into a selected format at a selected quality. It
 * asks for a save path, then calls the shared Convert routine. The output path is stored only when
 * the user confirms a file.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.Tools;

public partial class CompressImageTool : ToolBase
{
    public CompressImageTool() : base(
        id: "image.compress-export",
        category: "image",
        displayName: "Compress & Export",
        description: "Re-encode and compress images with selected format and quality.",
        icon: "\uE730",
        position: 5)
    {
    }

    /// <summary>
    /// Defaults to JPEG at quality 80. Each change to either property calls OnOptionsChanged
    /// through the generated hooks.
    /// </summary>
    [ObservableProperty]
    private string _selectedFormat = "jpeg";

    [ObservableProperty]
    private int _quality = 80;

    partial void OnSelectedFormatChanged(string value) => OnOptionsChanged();
    partial void OnQualityChanged(int value) => OnOptionsChanged();

    [RelayCommand(CanExecute = nameof(CanRun))]
    private async Task CompressAsync()
    {
        await RunAsync(async () =>
        {
            // With the defaults, "cat.png" suggests "cat-compressed-q80.jpeg". The dialog offers
            // the selected format plus the shared "All files" filter.
            var output = await Host!.PickSaveFileAsync(
                Tr("PickSaveImage", "Save compressed image"),
                ImageToolHelpers.SuggestName(InputPath, $"compressed-q{Quality}", SelectedFormat),
                new[]
                {
                    new FilePickerFilter(SelectedFormat.ToUpperInvariant(), new[] { SelectedFormat }),
                    ImageToolHelpers.ImageFilters[^1]
                });
            // A cancelled dialog returns null and ends the run without output.
            if (output is null) { return; }

            // Encoding follows SelectedFormat even if the user types a different extension.
            SkiaImageProcessor.Convert(InputPath!, output, SelectedFormat, Quality);
            OutputPath = output;
        }, (ex) => Tr("CompressFailed", $"Compress/export failed: {ex.Message}", ex.Message));
    }
}
