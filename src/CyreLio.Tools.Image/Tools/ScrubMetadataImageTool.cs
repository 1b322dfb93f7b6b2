/*
 * A tool that rewrites the input image through a full decode and re-encode, which drops embedded
 * metadata. It has no format choice: the encoder follows the extension of the chosen save path,
 * and unrecognised extensions fall back to PNG.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.Tools;

public partial class ScrubMetadataImageTool : ToolBase
{
    public ScrubMetadataImageTool() : base(
        id: "image.scrub-metadata",
        category: "image",
        displayName: "Scrub Metadata",
        description: "Re-encode the image to strip embedded EXIF, GPS, and metadata tags for privacy.",
        icon: "\uE8F4",
        position: 7)
    {
    }

    /// <summary>
    /// Quality 92 applies only when the save path selects a lossy encoder.
    /// </summary>
    [ObservableProperty]
    private int _quality = 92;

    partial void OnQualityChanged(int value) => OnOptionsChanged();

    [RelayCommand(CanExecute = nameof(CanRun))]
    private async Task ScrubAsync()
    {
        await RunAsync(async () =>
        {
            // "photo.jpg" suggests "photo-clean.jpg", which keeps a JPEG output unless the user
            // changes the extension.
            var output = await Host!.PickSaveFileAsync(
                Tr("PickSaveImage", "Save cleaned image"),
                ImageToolHelpers.SuggestName(InputPath, "clean"),
                ImageToolHelpers.ImageFilters);
            if (output is null) { return; }

            SkiaImageProcessor.StripMetadata(InputPath!, output, Quality);
            OutputPath = output;
        }, (ex) => Tr("ScrubFailed", $"Scrub failed: {ex.Message}", ex.Message));
    }
}
