/*
 * Lets the user pick an image and recognise its text inside a tracked job. If the model is missing
 * it is fetched first, then recognition runs on a pool thread. The captured text is copied to
 * Output only after the job finishes, and failures or cancellation become a Status message.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Documents.ViewModels;

/// <summary>OCR a single image with the Tesseract engine.</summary>
public sealed partial class OcrViewModel : ToolViewModelBase
{
    public OcrViewModel(IJobService jobs, IFilePicker filePicker) : base(jobs, filePicker) { }

    [ObservableProperty] private string? _inputPath;
    [ObservableProperty] private string? _output;

    [RelayCommand]
    private async Task BrowseInputAsync()
    {
        var f = await FilePicker.PickOpenFileAsync("Select an image", DocumentHelpers.ImageFilters);
        if (f is not null) InputPath = f;
    }

    [RelayCommand]
    private async Task RunAsync()
    {
        // Stops before starting a job when the path is blank or the file no longer exists, and
        // Output keeps its previous text.
        if (string.IsNullOrWhiteSpace(InputPath) || !File.Exists(InputPath)) { Status = "Please choose a valid image."; return; }
        try
        {
            var text = string.Empty;
            await Jobs.RunAsync("Recognising text", async (progress, ct) =>
            {
                if (!OcrService.ModelExists)
                {
                    Status = "Downloading English OCR model (first run)...";
                    await OcrService.EnsureModelAsync(ct);
                }
                progress.Report(0.4);
                // The token only prevents the work if cancellation arrives before it starts; once
                // Recognize is running it completes.
                text = await Task.Run(() => OcrService.Recognize(InputPath!), ct);
                progress.Report(1);
            });
            Output = text;
            Status = string.IsNullOrWhiteSpace(text) ? "No text detected." : "Text recognised.";
        }
        catch (OperationCanceledException) { Status = "Cancelled."; }
        catch (Exception ex) { Status = "Error: " + ex.Message; }
    }
}
