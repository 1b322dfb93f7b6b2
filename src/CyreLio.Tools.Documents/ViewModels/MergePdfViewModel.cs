/*
 * Gathers PDF paths and an output path, then merges them through the job service by running
 * PdfOperations.Merge on a worker thread. Validation problems, errors and cancellation are
 * reported through Status rather than thrown.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Documents.ViewModels;

public sealed partial class MergePdfViewModel : ToolViewModelBase
{
    /// <summary>
    /// Merge order follows this list, and duplicates are not removed, so a file added twice is
    /// merged twice.
    /// </summary>
    public ObservableCollection<string> Files { get; } = new();

    [ObservableProperty]
    private string? _outputPath;

    public MergePdfViewModel(IJobService jobs, IFilePicker filePicker) : base(jobs, filePicker)
    {
    }

    [RelayCommand]
    private async Task AddFilesAsync()
    {
        var picked = await FilePicker.PickOpenFilesAsync("Select PDF files", DocumentHelpers.PdfFilters);
        foreach (var file in picked) Files.Add(file);
    }

    [RelayCommand]
    private void Clear() => Files.Clear();

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        var path = await FilePicker.PickSaveFileAsync("Save merged PDF", "merged.pdf", "pdf", DocumentHelpers.PdfFilters);
        // A null result from the save dialog keeps the earlier path.
        if (path is not null) OutputPath = path;
    }

    [RelayCommand]
    private async Task RunAsync()
    {
        // A single file is refused here, although Merge itself accepts any number of inputs.
        if (Files.Count < 2) { Status = "Add at least two PDF files to merge."; return; }
        if (string.IsNullOrWhiteSpace(OutputPath)) { Status = "Please choose an output path."; return; }

        try
        {
            // The copy keeps list edits made while the job runs out of the merge.
            var files = Files.ToList();
            await Jobs.RunAsync("Merging PDFs", async (progress, ct) =>
            {
                progress.Report(0.2);
                // Cancellation through ct only applies before Task.Run starts the work; once
                // started, the merge runs to completion.
                await Task.Run(() => PdfOperations.Merge(files, OutputPath), ct);
                progress.Report(1);
            });
            Status = $"Merged {files.Count} files to {OutputPath}";
        }
        catch (OperationCanceledException) { Status = "Cancelled."; }
        catch (Exception ex) { Status = $"Error: {ex.Message}"; }
    }
}
