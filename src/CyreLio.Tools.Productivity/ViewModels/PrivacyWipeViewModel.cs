/*
 * Collects a list of files and an existing output folder, then runs MetadataCleaner on each file
 * as a background job with progress and cancellation. RunAsync checks its inputs first, snapshots
 * the list, and cleans the files one at a time so a single failure is recorded without stopping
 * the rest. It reports a summary, a cancellation or an error through Status.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;
using CyreLio.Tools.Productivity.Services;

namespace CyreLio.Tools.Productivity.ViewModels;

public sealed partial class PrivacyWipeViewModel : ToolViewModelBase
{
    public ObservableCollection<string> Files { get; } = new();

    [ObservableProperty] private string? _outputFolder;

    public PrivacyWipeViewModel(IJobService jobs, IFilePicker filePicker) : base(jobs, filePicker) { }

    [RelayCommand]
    private async Task AddFilesAsync()
    {
        var picked = await FilePicker.PickOpenFilesAsync("Select files to clean", Filters);
        // Duplicates are not filtered, so picking the same file twice lists it twice.
        foreach (var p in picked) Files.Add(p);
    }

    [RelayCommand]
    private void Clear() => Files.Clear();

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        var folder = await FilePicker.PickFolderAsync("Choose an output folder");
        if (folder is not null) OutputFolder = folder;
    }

    [RelayCommand]
    private async Task RunAsync()
    {
        if (Files.Count == 0) { Status = "Add at least one file."; return; }
        if (string.IsNullOrWhiteSpace(OutputFolder) || !Directory.Exists(OutputFolder))
        {
            Status = "Choose an existing output folder.";
            return;
        }

        try
        {
            // The snapshot keeps later edits to Files from changing the loop's count or indexes
            // while the job runs.
            var files = Files.ToList();
            var cleaned = 0;
            var failures = new List<string>();

            await Jobs.RunAsync("Removing metadata", async (progress, ct) =>
            {
                for (var i = 0; i < files.Count; i++)
                {
                    // Only this check, made before each file, ends the job with a cancellation. A
                    // cancellation thrown while a file is being cleaned is caught by the per-file
                    // handler and recorded as a failure.
                    ct.ThrowIfCancellationRequested();
                    try
                    {
                        await Task.Run(() => MetadataCleaner.Clean(files[i], OutputFolder), ct);
                        cleaned++;
                    }
                    catch (Exception ex)
                    {
                        failures.Add($"{Path.GetFileName(files[i])}: {ex.Message}");
                    }
                    // Progress is reported after every file, whether it succeeded or failed. With
                    // 4 files, the values are 0.25, 0.5, 0.75 and 1.0.
                    progress.Report((double)(i + 1) / files.Count);
                }
            });

            Status = failures.Count == 0
                ? $"Cleaned {cleaned} file(s) into {OutputFolder}"
                : $"Cleaned {cleaned} file(s); {failures.Count} failed ({string.Join("; ", failures)}).";
        }
        catch (OperationCanceledException) { Status = "Cancelled."; }
        catch (Exception ex) { Status = "Error: " + ex.Message; }
    }

    /// <summary>
    /// These filters are offered when adding files. The second entry lets the user pick any file
    /// type.
    /// </summary>
    private static readonly IReadOnlyList<FilePickerFilter> Filters = new[]
    {
        new FilePickerFilter("Images, Office & PDF",
            new[] { "jpg", "jpeg", "png", "webp", "bmp", "gif", "docx", "xlsx", "pptx", "pdf" }),
        new FilePickerFilter("All files", new[] { "*" }),
    };
}
