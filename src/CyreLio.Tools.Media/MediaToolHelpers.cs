/*
 * Supplies shared media-tool helpers: video and audio picker filters, a default output name from
 * the input path, and handler factories that turn ffmpeg or yt-dlp output lines into progress
 * fractions capped at 0.99.
 */
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using CyreLio.Core.Services;

namespace CyreLio.Tools.Media;

internal static partial class MediaToolHelpers
{
    public static readonly IReadOnlyList<FilePickerFilter> VideoFilters = new[]
    {
        new FilePickerFilter("Video", new[] { "mp4", "mkv", "webm", "avi", "mov", "flv", "m4v" }),
        new FilePickerFilter("All files", new[] { "*" }),
    };

    public static readonly IReadOnlyList<FilePickerFilter> AudioFilters = new[]
    {
        new FilePickerFilter("Audio", new[] { "mp3", "wav", "flac", "aac", "ogg", "m4a" }),
        new FilePickerFilter("All files", new[] { "*" }),
    };

    public static string SuggestName(string inputPath, string suffix, string extension)
    {
        // A blank or whitespace path gives "output"; otherwise "C:\clips\talk.mp4" with "trim" and
        // "mp4" yields "talk-trim.mp4".
        var name = string.IsNullOrWhiteSpace(inputPath) ? "output" : Path.GetFileNameWithoutExtension(inputPath);
        return $"{name}-{suffix}.{extension}";
    }

    public static Action<string, IProgress<double>> FfmpegProgressHandler()
    {
        // Each handler holds its own total duration, so create a new handler for each run.
        TimeSpan? total = null;
        return (line, progress) =>
        {
            // The total is parsed once, from the first line that carries a duration.
            total ??= FfmpegProgressParser.TryParseDuration(line);
            var current = FfmpegProgressParser.TryParseTime(line);
            if (total is { TotalSeconds: > 0 } totalSpan && current is { } currentSpan)
            {
                // Nothing is reported until a positive total is known; 30 s of 60 s reports 0.5.
                progress.Report(Math.Min(0.99, currentSpan.TotalSeconds / totalSpan.TotalSeconds));
            }
        };
    }

    public static Action<string, IProgress<double>> YtDlpProgressHandler()
    {
        return (line, progress) =>
        {
            var match = YtDlpPercentRegex().Match(line);
            // Invariant culture makes "42.5" parse with a dot, giving 0.425.
            if (match.Success && double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var percent))
            {
                progress.Report(Math.Min(0.99, percent / 100.0));
            }
        };
    }

    [GeneratedRegex(@"\[download\]\s+(\d+(?:\.\d+)?)%", RegexOptions.CultureInvariant)]
    private static partial Regex YtDlpPercentRegex();
}
