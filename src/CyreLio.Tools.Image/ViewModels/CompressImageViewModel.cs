/*
 * Compresses an image by re-encoding it through SkiaImageProcessor.Convert at the chosen format
 * and quality, JPEG at 80 by default. The browse commands fill InputPath and OutputPath, and
 * RunAsync checks both before handing the work to the job service, which supplies progress and
 * cancellation. Errors and cancellation are turned into Status text rather than passed on to the
 * caller.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.ViewModels;

public sealed partial class CompressImageViewModel : ToolViewModelBase
{
    [ObservableProperty] private string? _inputPath;
    [ObservableProperty] private string? _outputPath;
    public IReadOnlyList<string> Formats { get; } = SkiaImageProcessor.SupportedFormats;
    [ObservableProperty] private string _selectedFormat = "jpeg";
    [ObservableProperty] private int _quality = 80;

    public CompressImageViewModel(IJobService jobs, IFilePicker filePicker) : base(jobs, filePicker) { }

    [RelayCommand]
    private async Task BrowseInputAsync()
    {
        var path = await FilePicker.PickOpenFileAsync("Select an image", ImageToolHelpers.ImageFilters);
        // A cancelled picker returns null and leaves the previous path in place.
        if (path is not null)
        {
            InputPath = path;
        }
    }

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        var path = await FilePicker.PickSaveFileAsync(
            "Save compressed image",
            ImageToolHelpers.SuggestName(InputPath, $"compressed-q{Quality}", SelectedFormat),
            SelectedFormat,
            ImageToolHelpers.ImageFilters);
        if (path is not null) OutputPath = path;
    }

    [RelayCommand]
    private async Task RunAsync()
    {
        // The file must still exist when Run is pressed, not just have been picked earlier.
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
            await Jobs.RunAsync("Compressing image", async (progress, ct) =>
            {
                progress.Report(0.1);
                // The encode runs on the thread pool; the token only keeps it from starting, so an
                // encode already under way runs to the end.
                await Task.Run(() => SkiaImageProcessor.Convert(InputPath!, OutputPath!, SelectedFormat, Quality), ct);
                progress.Report(1);
            });
            Status = $"Saved to {OutputPath}";
        }
        catch (OperationCanceledException)
        {
            // This catch comes before the general one so cancellation gets its own message instead
            // of an error.
            Status = "Cancelled.";
        }
        catch (Exception ex)
        {
            Status = $"Error: {ex.Message}";
        }
    }
}
