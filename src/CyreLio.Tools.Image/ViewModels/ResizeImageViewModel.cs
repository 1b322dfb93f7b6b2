/*
 * Collects an input image, an output path and either target dimensions or a percentage, then
 * resizes the image as a background job. The browse commands fill the two paths through the shared
 * file picker. RunAsync checks every input and puts the first problem it finds in Status.
 * Otherwise it hands the work to the job service, which runs the Skia resize off the UI thread.
 * Status ends as the saved path, a cancel notice or the exception message.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.ViewModels;

public sealed partial class ResizeImageViewModel : ToolViewModelBase
{
    [ObservableProperty] private string? _inputPath;
    [ObservableProperty] private string? _outputPath;
    /// <summary>
    /// Each entry must match the literal tested by IsDimensionsMode or IsPercentMode. A value
    /// matching neither makes both flags false, so RunAsync skips both mode checks and takes the
    /// dimensions branch.
    /// </summary>
    public IReadOnlyList<string> Modes { get; } = ["Dimensions", "Percentage"];
    [ObservableProperty] private string _selectedMode = "Dimensions";
    [ObservableProperty] private int _width = 800;
    [ObservableProperty] private int _height = 600;
    [ObservableProperty] private bool _maintainAspectRatio = true;
    [ObservableProperty] private double _percent = 50;

    public ResizeImageViewModel(IJobService jobs, IFilePicker filePicker) : base(jobs, filePicker) { }

    public bool IsDimensionsMode => SelectedMode == "Dimensions";
    public bool IsPercentMode => SelectedMode == "Percentage";

    /// <summary>
    /// The toolkit calls this after SelectedMode changes. The two derived flags have no backing
    /// field, so without these notifications bound views would keep showing the old mode's
    /// controls.
    /// </summary>
    partial void OnSelectedModeChanged(string value)
    {
        OnPropertyChanged(nameof(IsDimensionsMode));
        OnPropertyChanged(nameof(IsPercentMode));
    }

    [RelayCommand]
    private async Task BrowseInputAsync()
    {
        // A cancelled picker returns null, which leaves the current InputPath unchanged.
        var path = await FilePicker.PickOpenFileAsync("Select an image", ImageToolHelpers.ImageFilters);
        if (path is not null)
        {
            InputPath = path;
        }
    }

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        var path = await FilePicker.PickSaveFileAsync(
            "Save resized image",
            ImageToolHelpers.SuggestName(InputPath, "resized"),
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
        // Height is only checked when the aspect ratio is not kept. With MaintainAspectRatio on,
        // Width 800 and Height 0 pass this check.
        if (IsDimensionsMode && (Width <= 0 || (!MaintainAspectRatio && Height <= 0)))
        {
            Status = "Width and height must be greater than zero.";
            return;
        }
        if (IsPercentMode && Percent <= 0)
        {
            Status = "Percentage must be greater than zero.";
            return;
        }

        try
        {
            // The checked values are taken now, so edits made while the job runs change neither
            // the inputs and mode it uses nor the file that Status names.
            var (input, output, percentMode, width, height, keepAspect, percent) =
                (InputPath, OutputPath, IsPercentMode, Width, Height, MaintainAspectRatio, Percent);
            await Jobs.RunAsync("Resizing image", async (progress, ct) =>
            {
                // Progress jumps from 0.1 before the work to 1 after it, with no finer steps from
                // the resize itself.
                progress.Report(0.1);
                if (percentMode)
                {
                    // The token passed to Task.Run only keeps the work from starting if
                    // cancellation was already requested; once started, the resize runs to its
                    // end.
                    await Task.Run(() => SkiaImageProcessor.ResizePercent(input, output, percent, null, 90), ct);
                }
                else
                {
                    await Task.Run(() => SkiaImageProcessor.Resize(
                        input,
                        output,
                        width,
                        height,
                        keepAspect,
                        null,
                        90), ct);
                }
                progress.Report(1);
            });
            Status = $"Saved to {output}";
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
