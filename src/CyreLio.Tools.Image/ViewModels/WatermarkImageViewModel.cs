/*
 * Holds the watermark form: input and output paths, text, position, opacity and font size. The
 * browse commands fill the paths from the file picker. RunAsync checks the inputs, then runs the
 * watermark through the job service on a thread-pool thread. Status reports the result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Image.ViewModels;

public sealed partial class WatermarkImageViewModel : ToolViewModelBase
{
    [ObservableProperty] private string _inputPath = "";
    [ObservableProperty] private string _outputPath = "";

    [ObservableProperty] private string _text = "© CyreLio";
    /// <summary>
    /// The string is passed unchanged to the watermark call. The default matches the first entry of
    /// Positions.
    /// </summary>
    [ObservableProperty] private string _position = "Bottom-right";
    [ObservableProperty] private double _opacity = 0.6;
    [ObservableProperty] private int _fontSize = 36;
    public IReadOnlyList<string> Positions { get; } = new[] { "Bottom-right", "Bottom-left", "Top-right", "Top-left", "Center" };

    public WatermarkImageViewModel(IJobService jobs, IFilePicker filePicker) : base(jobs, filePicker) { }

    [RelayCommand]
    private async Task BrowseInputAsync()
    {
        var p = await FilePicker.PickOpenFileAsync("Select an image", ImageToolHelpers.ImageFilters);
        if (p != null) InputPath = p;
    }

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        // The suggested name is built from the current InputPath, so choosing the input first
        // gives a better default.
        var p = await FilePicker.PickSaveFileAsync("Save watermarked image",
            ImageToolHelpers.SuggestName(InputPath, "watermarked", null), "png", ImageToolHelpers.ImageFilters);
        if (p != null) OutputPath = p;
    }

    [RelayCommand]
    private async Task RunAsync()
    {
        // Each check returns at its first failure, so no job starts and only that one message
        // shows.
        if (string.IsNullOrWhiteSpace(InputPath) || !File.Exists(InputPath))
        { Status = "Please choose a valid input image."; return; }
        if (string.IsNullOrWhiteSpace(OutputPath)) { Status = "Please choose an output path."; return; }
        if (string.IsNullOrWhiteSpace(Text)) { Status = "Please enter watermark text."; return; }

        try
        {
            await Jobs.RunAsync("Applying watermark", async (progress, ct) =>
            {
                progress.Report(0.1);
                // The token only stops the task from starting. Once Watermark is running it is not
                // interrupted.
                await Task.Run(() => SkiaImageProcessor.Watermark(
                    InputPath, OutputPath, Text, Position, Opacity, FontSize, null, 95), ct);
                progress.Report(1.0);
            });
            // Reached only if the job finishes without throwing.
            Status = $"Saved to {OutputPath}";
        }
        catch (OperationCanceledException) { Status = "Cancelled."; }
        catch (Exception ex) { Status = $"Error: {ex.Message}"; }
    }
}
