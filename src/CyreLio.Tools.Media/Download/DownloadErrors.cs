namespace CyreLio.Download
{
    public static class YtDlpErrorFormatter
    {
        /// <summary>The external program a failed fetch lacked.</summary>
        public enum MissingDependencyType { YtDlp, FFmpeg }
    }
}

namespace CyreLio.Download.Exceptions
{
    /// <summary>yt-dlp could not be found.</summary>
    public sealed class YtDlpMissingException(string message) : Exception(message);

    /// <summary>ffmpeg could not be found.</summary>
    public sealed class FFmpegMissingException(string message) : Exception(message);

    /// <summary>The source site refused or failed to give the media.</summary>
    public sealed class DownloadSourceException(string message) : Exception(message);
}
