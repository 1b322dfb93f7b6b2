/*
 * Converts a video with ffmpeg, building the argument list from the four option lists and a CRF
 * value. RunAsync checks the input and output paths, then appends optional encoder, scale and
 * frame-rate flags in that order. The output path goes last. IsReEncoding shows whether an encoder
 * is chosen and is refreshed whenever SelectedCodec changes.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;

namespace CyreLio.Tools.Media.ViewModels;

public sealed partial class ConvertVideoViewModel : ProcessToolViewModelBase
{
    public IReadOnlyList<string> Formats { get; } = new[] { "mp4", "mkv", "webm", "avi", "mov", "gif" };
    /// <summary>
    /// These display strings must match the switch arms in RunAsync exactly. Any other text falls
    /// to the default arm and adds no encoder flags.
    /// </summary>
    public IReadOnlyList<string> Codecs { get; } = new[] { "Auto (copy)", "H.264 (libx264)", "H.265 / HEVC (libx265)", "AV1 (libaom-av1)" };
    public IReadOnlyList<string> Resolutions { get; } = new[] { "Original", "2160p (4K)", "1440p", "1080p", "720p", "480p" };
    public IReadOnlyList<string> FrameRates { get; } = new[] { "Original", "24", "30", "60" };

    [ObservableProperty]
    private string _selectedFormat = "mp4";

    [ObservableProperty]
    private string _selectedCodec = "Auto (copy)";

    [ObservableProperty]
    private string _selectedResolution = "Original";

    [ObservableProperty]
    private string _selectedFrameRate = "Original";

    /// <summary>
    /// Constant rate factor, passed with -crf only when an encoder is chosen. Lower values give
    /// higher quality and larger files.
    /// </summary>
    [ObservableProperty]
    private int _crf = 23;

    public ConvertVideoViewModel(IJobService jobs, IFilePicker filePicker, IExternalToolLocator locator, IProcessRunner runner)
        : base(jobs, filePicker, locator, runner)
    {
    }

    public bool IsReEncoding => SelectedCodec != "Auto (copy)";

    [RelayCommand]
    private async Task BrowseInputAsync()
    {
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
            "Save converted video",
            MediaToolHelpers.SuggestName(InputPath, "converted", SelectedFormat),
            SelectedFormat,
            MediaToolHelpers.VideoFilters);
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

        var args = new List<string> { "-y", "-i", InputPath };

        string? encoder = SelectedCodec switch
        {
            "H.264 (libx264)" => "libx264",
            "H.265 / HEVC (libx265)" => "libx265",
            "AV1 (libaom-av1)" => "libaom-av1",
            _ => null
        };

        if (encoder is not null)
        {
            args.Add("-c:v");
            args.Add(encoder);
            args.Add("-crf");
            args.Add(Crf.ToString());
            // For libaom-av1, -b:v 0 together with -crf selects constant-quality mode instead of a
            // bitrate target.
            if (encoder == "libaom-av1")
            {
                args.Add("-b:v");
                args.Add("0");
            }
        }

        int height = SelectedResolution switch
        {
            "2160p (4K)" => 2160,
            "1440p" => 1440,
            "1080p" => 1080,
            "720p" => 720,
            "480p" => 480,
            _ => 0
        };

        // The -2 in the scale filter keeps the aspect ratio and rounds the width to an even
        // number. For example, a 1920x1080 source at 720p becomes 1280x720.
        if (height > 0)
        {
            args.Add("-vf");
            args.Add($"scale=-2:{height}");
        }

        // Frame-rate text such as "30" is passed to -r unchanged.
        if (SelectedFrameRate != "Original")
        {
            args.Add("-r");
            args.Add(SelectedFrameRate);
        }

        // The output path must come after all options, because ffmpeg applies options to the file
        // that follows them.
        args.Add(OutputPath);

        await RunToolAsync("Converting video", "ffmpeg", args, MediaToolHelpers.FfmpegProgressHandler());
    }

    /// <summary>
    /// IsReEncoding is computed and has no backing field, so its change must be raised here or
    /// bound views keep the old value.
    /// </summary>
    partial void OnSelectedCodecChanged(string value) => OnPropertyChanged(nameof(IsReEncoding));
}
