/*
 * Converts one audio file to another format by running ffmpeg with only an input and an output
 * path. The browse commands fill InputPath and OutputPath from file pickers. RunAsync checks both
 * paths, then hands the arguments and an ffmpeg progress handler to the base class's RunToolAsync.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;

namespace CyreLio.Tools.Media.ViewModels;

public sealed partial class ConvertAudioViewModel : ProcessToolViewModelBase
{
    public IReadOnlyList<string> Formats { get; } = new[] { "mp3", "wav", "flac", "aac", "ogg" };

    [ObservableProperty]
    private string _selectedFormat = "mp3";

    public ConvertAudioViewModel(IJobService jobs, IFilePicker filePicker, IExternalToolLocator locator, IProcessRunner runner)
        : base(jobs, filePicker, locator, runner)
    {
    }

    [RelayCommand]
    private async Task BrowseInputAsync()
    {
        var path = await FilePicker.PickOpenFileAsync("Select an audio file", MediaToolHelpers.AudioFilters);
        // A null path means the picker was closed, so the earlier input is kept.
        if (path is not null)
        {
            InputPath = path;
        }
    }

    [RelayCommand]
    private async Task BrowseOutputAsync()
    {
        var path = await FilePicker.PickSaveFileAsync(
            "Save converted audio",
            MediaToolHelpers.SuggestName(InputPath, "converted", SelectedFormat),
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
            Status = "Please choose a valid input audio file.";
            return;
        }

        if (string.IsNullOrWhiteSpace(OutputPath))
        {
            Status = "Please choose an output path.";
            return;
        }

        // -y lets ffmpeg overwrite an existing output file without asking. With no codec options,
        // ffmpeg chooses codecs from the output extension, so song.wav to song.flac gives a FLAC
        // file.
        string[] args = ["-y", "-i", InputPath, OutputPath];
        await RunToolAsync("Converting audio", "ffmpeg", args, MediaToolHelpers.FfmpegProgressHandler());
    }
}
