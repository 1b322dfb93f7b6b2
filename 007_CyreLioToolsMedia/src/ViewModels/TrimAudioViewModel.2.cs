using System.IO;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;

namespace CyreLio.Tools.Media.ViewModels;

/// <summary>Trim an audio file between two positions with ffmpeg.</summary>
public sealed partial class TrimAudioViewModel : ProcessToolViewModelBase
{
    [ObservableProperty] private string _start = "00:00:00";
    [ObservableProperty] private string _end = "00:00:30";

    public TrimAudioViewModel(IJobService jobs, IFilePicker filePicker, IExternalToolLocator locator, IProcessRunner runner)
        : base(jobs, filePicker, locator, runner)
    {
    }

    [RelayCommand]
    private async Task BrowseInputAsync()
    {
        var f = await FilePicker.PickOpenFileAsync("Select an audio file", MediaToolHelpers.AudioFilters);
        // A cancelled picker returns null and leaves the current path unchanged.
        if (f is not null) InputPath = f;
    }

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        // The output keeps the input's extension so stream copy stays valid; with no input yet it
        // falls back to mp3.
        var ext = string.IsNullOrWhiteSpace(InputPath) ? "mp3" : Path.GetExtension(InputPath).TrimStart('.');
        var f = await FilePicker.PickSaveFileAsync("Save trimmed audio",
            MediaToolHelpers.SuggestName(InputPath, "trimmed", ext), ext, MediaToolHelpers.AudioFilters);
        if (f is not null) OutputPath = f;
    }

    [RelayCommand]
    private async Task RunAsync()
    {
        // Each check sets Status and returns early, so no job starts until input, output and both
        // times are present.
        if (string.IsNullOrWhiteSpace(InputPath) || !File.Exists(InputPath))
        {
            Status = "Please choose a valid input audio file.";
            return;
        }
        if (string.IsNullOrWhiteSpace(OutputPath))
        {
            Status = "Please choose an output path.";
            return;
        }
        // Start and End are only checked for being non-empty; their format and order are left for
        // ffmpeg to accept or reject.
        if (string.IsNullOrWhiteSpace(Start) || string.IsNullOrWhiteSpace(End))
        {
            Status = "Please enter start and end times (hh:mm:ss or seconds).";
            return;
        }

        // -ss and -to sit before -i, so they apply as input options and are read against the
        // source timeline; -c copy avoids re-encoding, so cut points may snap to frame boundaries.
        var args = new[] { "-y", "-ss", Start, "-to", End, "-i", InputPath, "-c", "copy", OutputPath };
        await RunToolAsync("Trimming audio", "ffmpeg", args, MediaToolHelpers.FfmpegProgressHandler());
    }
}
