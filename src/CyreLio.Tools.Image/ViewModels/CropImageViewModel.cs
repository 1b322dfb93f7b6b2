/*
 * Crops an image either to a pixel region or to an aspect ratio picked from Aspects, then saves it
 * in the selected format and quality. The browse commands fill the two paths, RunAsync validates
 * them and runs Crop on the thread pool inside a job, and Crop chooses between the region and the
 * aspect path. Crop reads the bound properties when it executes, so it uses whatever values they
 * hold at that moment rather than a copy taken when Run was pressed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.ViewModels;

public sealed partial class CropImageViewModel : ToolViewModelBase
{
    [ObservableProperty] private string? _inputPath;
    [ObservableProperty] private string? _outputPath;
    [ObservableProperty] private int _x;
    [ObservableProperty] private int _y;
    /// <summary>
    /// With X and Y at 0, the default region is 256 by 256 at offset 0, 0.
    /// </summary>
    [ObservableProperty] private int _width = 256;
    [ObservableProperty] private int _height = 256;
    /// <summary>
    /// "Custom" crops the X/Y/Width/Height region; any other entry is read as "w:h".
    /// </summary>
    public IReadOnlyList<string> Aspects { get; } = ["Custom", "1:1", "4:3", "3:2", "16:9", "9:16"];
    [ObservableProperty] private string _selectedAspect = "Custom";
    public IReadOnlyList<string> Formats { get; } = SkiaImageProcessor.SupportedFormats;
    [ObservableProperty] private string _selectedFormat = "png";
    [ObservableProperty] private int _quality = 90;

    public CropImageViewModel(IJobService jobs, IFilePicker filePicker) : base(jobs, filePicker) { }

    [RelayCommand]
    private async Task BrowseInputAsync()
    {
        var path = await FilePicker.PickOpenFileAsync("Select an image", ImageToolHelpers.ImageFilters);
        if (path is not null)
        {
            // A cancelled picker returns null, so the previous input path stays.
            InputPath = path;
        }
    }

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        var path = await FilePicker.PickSaveFileAsync(
            "Save cropped image",
            ImageToolHelpers.SuggestName(InputPath, "cropped"),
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
            await Jobs.RunAsync("Cropping image", async (progress, ct) =>
            {
                progress.Report(0.1);
                // The token only keeps Crop from starting; once it runs it finishes, and its
                // exceptions reach the catches below through the job.
                await Task.Run(Crop, ct);
                progress.Report(1);
            });
            Status = $"Saved to {OutputPath}";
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

    private void Crop()
    {
        // For example, 16:9 splits into 16 and 9, passed as w = 16 and h = 9; Custom splits into
        // one part and takes the region path.
        var parts = SelectedAspect.Split(':');
        // A value that doesn't split into two numbers falls back to the pixel region instead of
        // failing; an aspect ignores the pixel fields and takes the largest centred region.
        if (SelectedAspect != "Custom" && parts.Length == 2
            && double.TryParse(parts[0], System.Globalization.CultureInfo.InvariantCulture, out var w)
            && double.TryParse(parts[1], System.Globalization.CultureInfo.InvariantCulture, out var h))
        {
            SkiaImageProcessor.CropToAspect(InputPath!, OutputPath!, w, h, SelectedFormat, Quality);
        }
        else
        {
            SkiaImageProcessor.Crop(InputPath!, OutputPath!, X, Y, Width, Height, SelectedFormat, Quality);
        }
    }
}
