namespace CyreLio.Core.Framework.Services;

/// <summary>
/// Hooks through which background work reports errors to whoever shows them.
/// </summary>
public static class ASyncLogHelper
{
    public const string TagPrefix = "[CyreLio]";

    public static Action<string>? OnError { get; set; }

    public static Action<CyreLio.Download.YtDlpErrorFormatter.MissingDependencyType>? OnYtDlpMissing { get; set; }

    public static Action<string>? OnDownloadFileError { get; set; }
}
