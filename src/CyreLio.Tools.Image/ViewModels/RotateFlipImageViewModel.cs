/*
 * Rotates an image by one of four right angles and optionally mirrors it, as a background job. The
 * browse commands fill the input and output paths. RunAsync checks both paths, then runs the Skia
 * rotate and flip off the UI thread and reports the outcome in Status.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.ViewModels;

public sealed partial class RotateFlipImageViewModel : ToolViewModelBase
{
    [ObservableProperty] private string? _inputPath;
    [ObservableProperty] private string? _outputPath;
    /// <summary>
    /// These are the choices offered for Rotation, which starts at 0 with both flips off.
    /// </summary>
    public IReadOnlyList<int> Rotations { get; } = [0, 90, 180, 270];
    [ObservableProperty] private int _rotation;
    [ObservableProperty] private bool _flipHorizontal;
    [ObservableProperty] private bool _flipVertical;

    public RotateFlipImageViewModel(IJobService jobs, IFilePicker filePicker) : base(jobs, filePicker) { }

    [RelayCommand]
    private async Task BrowseInputAsync()
    {
        var path = await FilePicker.PickOpenFileAsync("Select an image", ImageToolHelpers.ImageFilters);
        if (path is not null) InputPath = path;
    }

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        var path = await FilePicker.PickSaveFileAsync(
            "Save image",
            ImageToolHelpers.SuggestName(InputPath, "rotated"),
            "png",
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
            await Jobs.RunAsync("Rotating image", async (progress, ct) =>
            {
                progress.Report(0.1);
                // InputPath, OutputPath and the rotation and flip settings are read when the
                // background task runs, not when RunAsync starts. The null-forgiving operators
                // rest on the path checks above.
                await Task.Run(() => SkiaImageProcessor.RotateFlip(
                    InputPath!,
                    OutputPath!,
                    Rotation,
                    FlipHorizontal,
                    FlipVertical,
                    null,
                    95), ct);
                progress.Report(1);
            });
            Status = $"Saved to {OutputPath}";
        }
        catch (OperationCanceledException)
        {
            // This handler sits before the general one, so a cancelled job shows as cancelled
            // rather than as an error.
            Status = "Cancelled.";
        }
        catch (Exception ex)
        {
            Status = $"Error: {ex.Message}";
        }
    }
}
