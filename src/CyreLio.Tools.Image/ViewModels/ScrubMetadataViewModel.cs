/*
 * Removes EXIF and other metadata from an image by writing a cleaned copy, as a background job.
 * The output picker keeps the input's file extension. RunAsync checks both paths before running
 * the Skia strip off the UI thread, then reports the result in Status.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.ViewModels;

public sealed partial class ScrubMetadataViewModel : ToolViewModelBase
{
    [ObservableProperty] private string? _inputPath;
    [ObservableProperty] private string? _outputPath;

    public ScrubMetadataViewModel(IJobService jobs, IFilePicker filePicker) : base(jobs, filePicker) { }

    [RelayCommand]
    private async Task BrowseInputAsync()
    {
        var path = await FilePicker.PickOpenFileAsync("Select an image", ImageToolHelpers.ImageFilters);
        if (path is not null) InputPath = path;
    }

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        // The suggested extension follows the input file without its dot, so photo.jpg gives jpg.
        // Before any input is chosen, it falls back to png.
        var ext = string.IsNullOrWhiteSpace(InputPath) ? "png" : Path.GetExtension(InputPath).TrimStart('.');
        var path = await FilePicker.PickSaveFileAsync(
            "Save cleaned image",
            ImageToolHelpers.SuggestName(InputPath, "clean", ext),
            ext,
            ImageToolHelpers.ImageFilters);
        if (path is not null) OutputPath = path;
    }

    [RelayCommand]
    private async Task RunAsync()
    {
        if (string.IsNullOrWhiteSpace(InputPath) || !File.Exists(InputPath))
        {
            Status = "Please choose a valid input image.";
            return;
        }
        if (string.IsNullOrWhiteSpace(OutputPath))
        {
            Status = "Please choose an output path.";
            return;
        }

        try
        {
            await Jobs.RunAsync("Removing metadata", async (progress, ct) =>
            {
                progress.Report(0.1);
                // Both paths are read when the task runs. The null-forgiving operators rely on the
                // checks at the top of RunAsync.
                await Task.Run(() => SkiaImageProcessor.StripMetadata(InputPath!, OutputPath!, 95), ct);
                progress.Report(1);
            });
            Status = $"EXIF/metadata removed. Saved to {OutputPath}";
        }
        catch (OperationCanceledException)
        {
            Status = "Cancelled.";
        }
        catch (Exception ex)
        {
            Status = $"Error: {ex.Message}";
        }
    }
}
