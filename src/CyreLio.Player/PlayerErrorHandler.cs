/*
 * Turns known exceptions into notifications: missing yt-dlp or FFmpeg raises OnYtDlpMissing with
 * the tool's type, and a download-source failure raises OnDownloadFileError with its message.
 */
using System;
using CyreLio.Core.Framework.Services;
using CyreLio.Download;
using CyreLio.Download.Exceptions;
using CyreLio.Tools.Media;

namespace CyreLio;

public static class PlayerErrorHandler
{
    public static void TryReportYtDlpNotInstallError(Exception ex)
    {
        // The exact type is compared, so subclasses are not matched, and unset events do nothing.
        if (ex.GetType() == typeof(YtDlpMissingException))
            ASyncLogHelper.OnYtDlpMissing?.Invoke(YtDlpErrorFormatter.MissingDependencyType.YtDlp);
        else if (ex.GetType() == typeof(FFmpegMissingException))
            ASyncLogHelper.OnYtDlpMissing?.Invoke(YtDlpErrorFormatter.MissingDependencyType.FFmpeg);
    }

    public static void TryReportDownloadFileError(Exception ex)
    {
        if (ex.GetType() == typeof(DownloadSourceException))
            ASyncLogHelper.OnDownloadFileError?.Invoke(ex.Message!);
    }
}
