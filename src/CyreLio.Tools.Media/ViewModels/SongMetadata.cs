/*
 * Immutable display records: song details as preformatted strings, and a numbered row that wraps
 * one AudioHistoryEntry.
 */
namespace CyreLio.Tools.Media.ViewModels;

public sealed record SongMetadata(
    string FileName,
    string Size,
    string Bitrate,
    string Source,
    string Artist,
    string Copyright,
    string Duration,
    string WebpageUrl);

/// <summary>One row of the download queue/history, numbered for display.</summary>
public sealed record QueueEntryView(int Number, AudioHistoryEntry Entry);
