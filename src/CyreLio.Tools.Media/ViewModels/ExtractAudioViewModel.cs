/*
 * Pulls the audio track out of a video file by running ffmpeg with video disabled. The browse
 * commands pick a video input and an audio save path. RunAsync checks both paths before handing
 * the arguments and an ffmpeg progress handler to RunToolAsync.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;

namespace CyreLio.Tools.Media.ViewModels;

public sealed partial class ExtractAudioViewModel : ProcessToolViewModelBase
{
    public IReadOnlyList<string> Formats { get; } = new[] { "mp3", "aac", "wav", "flac", "ogg" };

    [ObservableProperty]
    private string _selectedFormat = "mp3";

    public ExtractAudioViewModel(IJobService jobs, IFilePicker filePicker, IExternalToolLocator locator, IProcessRunner runner)
        : base(jobs, filePicker, locator, runner)
    {
    }

    [RelayCommand]
    private async Task BrowseInputAsync()
    {
        // The input picker uses the video filters, while the save dialog uses the audio filters.
        var path = await FilePicker.PickOpenFileAsync("Select a video", MediaToolHelpers.VideoFilters);
        if (path is not null)
        {
            InputPath = path;
        }
    }

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        var path = await FilePicker.PickSaveFileAsync(
            "Save extracted audio",
            MediaToolHelpers.SuggestName(InputPath, "audio", SelectedFormat),
            SelectedFormat,
            MediaToolHelpers.AudioFilters);
        if (path is not null)
        {
            OutputPath = path;
        }
    }

    [RelayCommand]
    private async Task RunAsync()
    {
        if (string.IsNullOrWhiteSpace(InputPath) || !File.Exists(InputPath))
        {
            Status = "Please choose a valid input video.";
            return;
        }

        if (string.IsNullOrWhiteSpace(OutputPath))
        {
            Status = "Please choose an output path.";
            return;
        }

        // -vn drops the video stream so only audio is written, and -y overwrites an existing file.
        // For example, an .mp4 input with an .mp3 output gives an mp3 of its soundtrack.
        string[] args = ["-y", "-i", InputPath, "-vn", OutputPath];
        await RunToolAsync("Extracting audio", "ffmpeg", args, MediaToolHelpers.FfmpegProgressHandler());
    }
}
