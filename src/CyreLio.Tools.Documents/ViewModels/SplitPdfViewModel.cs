/*
 * Collects an input PDF, an output path and a page-range string, then runs PdfOperations.Split as
 * a tracked job and reports how many pages it wrote. Validation happens before the job starts, and
 * any failure or cancellation ends up in Status rather than propagating.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Documents.ViewModels;

/// <summary>Extract a page range to a new PDF.</summary>
public sealed partial class SplitPdfViewModel : ToolViewModelBase
{
    public SplitPdfViewModel(IJobService jobs, IFilePicker filePicker) : base(jobs, filePicker) { }

    [ObservableProperty] private string? _inputPath;
    [ObservableProperty] private string? _outputPath;
    /// <summary>
    /// Passed unchanged to PdfOperations.Split, which interprets it; this view model never parses
    /// it.
    /// </summary>
    [ObservableProperty] private string _ranges = "1-1";

    [RelayCommand]
    private async Task BrowseInputAsync()
    {
        var f = await FilePicker.PickOpenFileAsync("Select a PDF", DocumentHelpers.PdfFilters);
        if (f is not null) InputPath = f;
    }

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        var f = await FilePicker.PickSaveFileAsync("Save extracted PDF", "pages.pdf", "pdf", DocumentHelpers.PdfFilters);
        if (f is not null) OutputPath = f;
    }

    [RelayCommand]
    private async Task RunAsync()
    {
        if (string.IsNullOrWhiteSpace(InputPath) || !File.Exists(InputPath)) { Status = "Please choose a valid input PDF."; return; }
        // Only the input is checked on disk; the output path only has to be non-blank.
        if (string.IsNullOrWhiteSpace(OutputPath)) { Status = "Please choose an output path."; return; }
        try
        {
            // Filled by the job lambda from Split's return value and read once the awaited job
            // completes.
            var count = 0;
            await Jobs.RunAsync("Splitting PDF", async (progress, ct) =>
            {
                progress.Report(0.2);
                count = await Task.Run(() => PdfOperations.Split(InputPath!, Ranges, OutputPath!), ct);
                progress.Report(1);
            });
            Status = $"Extracted {count} page(s) to {OutputPath}";
        }
        catch (OperationCanceledException) { Status = "Cancelled."; }
        catch (Exception ex) { Status = "Error: " + ex.Message; }
    }
}
