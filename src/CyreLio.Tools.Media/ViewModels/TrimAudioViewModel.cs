/*
 * Holds the state and commands for trimming an audio file with FFmpeg. Two browse commands fill
 * the input and output paths from file pickers. The run command checks those paths and the two
 * timestamps, builds the FFmpeg argument list and hands it to the base class's RunToolAsync with
 * an FFmpeg progress handler. Start and End are source-generated observable properties, so the
 * view can bind to them directly.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;

namespace CyreLio.Tools.Media.ViewModels
{
    public sealed partial class TrimAudioViewModel : ProcessToolViewModelBase
    {
        /// <summary>
        /// The default range of 00:00:00 to 00:00:30 selects the first thirty seconds of the input.
        /// </summary>
        [ObservableProperty]
        private string _start = "00:00:00";

        [ObservableProperty]
        private string _end = "00:00:30";

        public TrimAudioViewModel(
            IJobService jobs,
            IFilePicker filePicker,
            IExternalToolLocator locator,
            IProcessRunner runner)
            : base(jobs, filePicker, locator, runner)
        {
        }

        /// <summary>
        /// The RelayCommand generator drops the Async suffix, so the view binds to
        /// BrowseInputCommand; a cancelled picker returns null and leaves InputPath as it was.
        /// </summary>
        [RelayCommand]
        private async Task BrowseInputAsync()
        {
            var path = await FilePicker.PickOpenFileAsync(
                "Select an audio file",
                MediaToolHelpers.AudioFilters);

            if (path != null)
            {
                InputPath = path;
            }
        }

        [RelayCommand]
        private async Task BrowseOutputAsync()
        {
            // The suggested format follows the input's extension, so a stream copy keeps its
            // container: "song.flac" gives "flac", and with no input yet chosen it falls back to
            // "mp3".
            var format = string.IsNullOrWhiteSpace(InputPath)
                ? "mp3"
                : Path.GetExtension(InputPath).TrimStart('.');

            var path = await FilePicker.PickSaveFileAsync(
                "Save trimmed audio",
                MediaToolHelpers.SuggestName(InputPath, "trimmed", format),
                format,
                MediaToolHelpers.AudioFilters);

            if (path != null)
            {
                OutputPath = path;
            }
        }

        [RelayCommand]
        private async Task RunAsync()
        {
            // The checks run in order and stop at the first failure, so Status only ever shows one
            // message.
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

            // The times are only checked for blank; any other text is passed to FFmpeg exactly as
            // typed.
            if (string.IsNullOrWhiteSpace(Start) || string.IsNullOrWhiteSpace(End))
            {
                Status = "Please enter start and end times (hh:mm:ss or seconds).";
                return;
            }

            // "-y" overwrites an existing output. "-ss" and "-to" come before "-i", so they apply
            // to the input. "-c copy" copies the streams without re-encoding.
            string[] args = new[]
            {
                "-y",
                "-ss", Start,
                "-to", End,
                "-i", InputPath,
                "-c", "copy",
                OutputPath
            };

            await RunToolAsync("Trimming audio", "ffmpeg", args, MediaToolHelpers.FfmpegProgressHandler());
        }
    }
}
