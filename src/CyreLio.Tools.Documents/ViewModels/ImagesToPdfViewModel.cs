/*
 * Collects image paths and an output path, then runs PdfOperations.ImagesToPdf through the job
 * service on a worker thread. Failed input checks, errors and cancellation all end as a Status
 * message rather than an exception.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Documents.ViewModels;

public sealed partial class ImagesToPdfViewModel : ToolViewModelBase
{
    /// <summary>
    /// List order is page order; an image added twice becomes two pages.
    /// </summary>
    public ObservableCollection<string> Images { get; } = new();

    [ObservableProperty]
    private string? _outputPath;

    public ImagesToPdfViewModel(IJobService jobs, IFilePicker filePicker) : base(jobs, filePicker)
    {
    }

    [RelayCommand]
    private async Task AddImagesAsync()
    {
        foreach (var file in await FilePicker.PickOpenFilesAsync("Select images", DocumentHelpers.ImageFilters))
            Images.Add(file);
    }

    [RelayCommand]
    private void Clear() => Images.Clear();

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        var path = await FilePicker.PickSaveFileAsync("Save PDF", "images.pdf", "pdf", DocumentHelpers.PdfFilters);
        // A null result from the save dialog keeps the earlier path.
        if (path is not null) OutputPath = path;
    }

    [RelayCommand]
    private async Task RunAsync()
    {
        if (Images.Count == 0) { Status = "Add at least one image."; return; }
        if (string.IsNullOrWhiteSpace(OutputPath)) { Status = "Please choose an output path."; return; }

        try
        {
            // Copying the list first keeps Add or Clear calls made during the job from changing
            // the images being written.
            var images = Images.ToList();
            await Jobs.RunAsync("Creating PDF", async (progress, ct) =>
            {
                progress.Report(0.2);
                // The token only stops Task.Run from starting; once running, ImagesToPdf is not
                // cancelled, and the 0.2 report is a fixed step rather than measured progress.
                await Task.Run(() => PdfOperations.ImagesToPdf(images, OutputPath), ct);
                progress.Report(1);
            });
            Status = $"Created a {images.Count}-page PDF at {OutputPath}";
        }
        catch (OperationCanceledException) { Status = "Cancelled."; }
        catch (Exception ex) { Status = $"Error: {ex.Message}"; }
    }
}
