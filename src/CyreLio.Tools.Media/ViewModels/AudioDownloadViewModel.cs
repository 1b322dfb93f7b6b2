/*
 * Runs yt-dlp as an external process to save audio as MP3 or to print a direct media link, from a
 * URL or from the top search result. Both commands first turn Query into a yt-dlp target through
 * ValidateTarget, which writes any problem into Status. They then stop if a needed tool can't be
 * located, and run the process inside a job that reports progress. A nonzero exit throws with the
 * end of stderr, and the catch blocks show it in Status. GetLink stores its result in ResolvedUrl,
 * which OpenLink passes to the shell.
 */
using System.Diagnostics;
using System.IO;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;

namespace CyreLio.Tools.Media.ViewModels;

public sealed partial class AudioDownloadViewModel : ProcessToolViewModelBase
{
    /// <summary>
    /// These strings must match SelectedMode's default and the literal that IsSearch compares
    /// against, or mode detection breaks.
    /// </summary>
    public IReadOnlyList<string> Modes { get; } = new[] { "By URL", "By song name" };

    [ObservableProperty] private string _selectedMode = "By URL";
    [ObservableProperty] private string _query = default!;
    [ObservableProperty] private string _outputFolder = default!;
    [ObservableProperty] private string? _resolvedUrl;

    public AudioDownloadViewModel(IJobService jobs, IFilePicker filePicker, IExternalToolLocator locator, IProcessRunner runner)
        : base(jobs, filePicker, locator, runner) { }

    public bool IsSearch => SelectedMode == "By song name";

    protected override string OutputDescription => OutputFolder;

    /// <summary>
    /// IsSearch is computed from SelectedMode and has no field of its own, so its change must be
    /// raised here.
    /// </summary>
    partial void OnSelectedModeChanged(string value) => OnPropertyChanged(nameof(IsSearch));

    [RelayCommand]
    private async Task BrowseFolderAsync()
    {
        var folder = await FilePicker.PickFolderAsync("Choose a download folder");
        if (folder is not null) OutputFolder = folder;
    }

    [RelayCommand]
    private async Task DownloadAsync()
    {
        if (!ValidateTarget(out var target)) return;
        if (string.IsNullOrWhiteSpace(OutputFolder) || !Directory.Exists(OutputFolder))
        {
            Status = "Choose an existing download folder.";
            return;
        }

        var ytdlp = EnsureTool("yt-dlp", DownloadAsync);
        if (ytdlp is null) return;
        // yt-dlp needs ffmpeg to convert the extracted audio to mp3; the located path is passed on,
        // since it may lie in the app's tools folder rather than on PATH.
        var ffmpeg = EnsureTool("ffmpeg", DownloadAsync);
        if (ffmpeg is null) return;

        // --newline puts each progress update on its own line for the line callbacks, and the
        // output template names each file after the media title inside OutputFolder.
        var args = new List<string>
        {
            "--no-playlist", "--newline",
            "-x", "--audio-format", "mp3",
            "--ffmpeg-location", ffmpeg,
            "-o", Path.Combine(OutputFolder, "%(title)s.%(ext)s"),
            target
        };

        try
        {
            // One handler instance serves both the stdout and the stderr callbacks, so any state
            // it keeps spans both streams.
            var progressLine = MediaToolHelpers.YtDlpProgressHandler();
            await Jobs.RunAsync("Downloading audio", async (progress, ct) =>
            {
                var result = await Runner.RunAsync(ytdlp, args,
                    line => progressLine(line, progress),
                    line => progressLine(line, progress),
                    ct);

                if (result.ExitCode != 0)
                    throw new InvalidOperationException(Tail(result.StandardError));

                // Sets progress to full even if the last parsed line stopped short of 100%.
                progress.Report(1.0);
            });

            Status = $"Saved MP3 to {OutputFolder}";
        }
        catch (OperationCanceledException) { Status = "Cancelled."; }
        catch (Exception ex) { Status = $"Error: {ex.Message}"; }
    }

    [RelayCommand]
    private async Task GetLinkAsync()
    {
        if (!ValidateTarget(out var target)) return;

        var ytdlp = EnsureTool("yt-dlp", GetLinkAsync);
        if (ytdlp is null) return;

        // -g prints the resolved direct media URL without downloading.
        var args = new[] { "--no-playlist", "-f", "bestaudio/best", "-g", target };

        // Cleared first, so a lookup that fails or is cancelled leaves no earlier link shown.
        ResolvedUrl = null;
        try
        {
            string? url = null;
            // The job lambda sets url, which is read only after the await has finished.
            await Jobs.RunAsync("Resolving safe link", async (progress, ct) =>
            {
                var result = await Runner.RunAsync(ytdlp, args, null, null, ct);
                if (result.ExitCode != 0)
                    throw new InvalidOperationException(Tail(result.StandardError));

                // Last stdout line starting with "http" is the resolved media URL.
                url = result.StandardOutput.Split('\n')
                    .Select(l => l.Trim())
                    .LastOrDefault(l => l.StartsWith("http", StringComparison.OrdinalIgnoreCase));
                progress.Report(1.0);
            });

            // url is null when no output line starts with http, and Status then shows the failure
            // text.
            ResolvedUrl = url;
            Status = string.IsNullOrEmpty(url)
                ? "Could not resolve a direct link for this source."
                : "Resolved a safe direct link — open or copy it below.";
        }
        catch (OperationCanceledException) { Status = "Cancelled."; }
        catch (Exception ex) { Status = $"Error: {ex.Message}"; }
    }

    [RelayCommand]
    private void OpenLink()
    {
        if (string.IsNullOrEmpty(ResolvedUrl)) return;
        try
        {
            // UseShellExecute makes the OS open the URL with its default handler instead of
            // treating it as an executable.
            Process.Start(new ProcessStartInfo(ResolvedUrl) { UseShellExecute = true });
        }
        catch { }
    }

    /// <summary>
    /// For example, "  hello  " in search mode becomes "ytsearch1:hello", the first search result.
    /// URL mode accepts only absolute http or https, so "example.com" is rejected.
    /// </summary>
    private bool ValidateTarget(out string target)
    {
        target = string.Empty;
        if (string.IsNullOrWhiteSpace(Query))
        {
            Status = "Enter a URL or a song name.";
            return false;
        }

        if (IsSearch)
        {
            target = $"ytsearch1:{Query.Trim()}";
            return true;
        }

        if (!Uri.TryCreate(Query.Trim(), UriKind.Absolute, out var uri) ||
            (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
        {
            Status = "Enter a valid http(s) URL, or switch to 'By song name'.";
            return false;
        }

        target = Query.Trim();
        return true;
    }

    /// <summary>
    /// A 1000-character stderr becomes "..." plus its last 300 characters, and an empty or null one
    /// becomes a generic message.
    /// </summary>
    private static string Tail(string? text)
    {
        text = text?.Trim() ?? string.Empty;
        if (text.Length == 0) return "The download tool reported an error.";
        return text.Length <= 300 ? text : "..." + text[^300..];
    }
}
