using System.Globalization;
using System.Text.RegularExpressions;

namespace CyreLio.Core.Services;

/// <summary>
/// Parses the textual progress ffmpeg emits on stderr:
///   <c>Duration: 00:01:23.45,</c>  and  <c>time=00:00:12.34 bitrate=...</c>.
/// </summary>
public static partial class FfmpegProgressParser
{
    /// <summary>
    /// Hours may exceed two digits and seconds may carry a fraction; hours are never folded into
    /// days, so 25:00:00 parses as 25 hours.
    /// </summary>
    [GeneratedRegex(@"Duration:\s*(\d+):(\d+):(\d+(?:\.\d+)?)", RegexOptions.CultureInvariant)]
    private static partial Regex DurationRegex();

    [GeneratedRegex(@"time=\s*(\d+):(\d+):(\d+(?:\.\d+)?)", RegexOptions.CultureInvariant)]
    private static partial Regex TimeRegex();

    /// <summary>Parses <c>Duration: 00:01:23.45</c> (hh:mm:ss.fff) from an input probe.</summary>
    public static TimeSpan? TryParseDuration(string line) => Parse(DurationRegex(), line);

    /// <summary>Parses the running <c>time=HH:MM:SS.fff</c> timecode.</summary>
    public static TimeSpan? TryParseTime(string line) => Parse(TimeRegex(), line);

    /// <summary>
    /// Returns null when the line holds no match, so callers can feed every stderr line through
    /// without pre-filtering.
    /// </summary>
    private static TimeSpan? Parse(Regex regex, string line)
    {
        Match match = regex.Match(line);
        if (!match.Success)
        {
            return null;
        }

        int h = int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
        int m = int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
        // Invariant culture keeps "12.34" parsing as 12.34 seconds on locales that use a comma
        // decimal separator.
        double s = double.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
        // Example: 00:01:23.45 gives 1 minute plus 23.45 seconds, which is 83.45 seconds.
        return new TimeSpan(0, h, m, 0).Add(TimeSpan.FromSeconds(s));
    }
}
