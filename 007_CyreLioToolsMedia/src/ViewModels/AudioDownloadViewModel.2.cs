using System.Collections.Generic;
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Media.ViewModels;

public sealed partial class AudioDownloadViewModel : ProcessToolViewModelBase
{
    /// <summary>
    /// These strings must match SelectedMode and the literal compared in IsSearch.
    /// </summary>
    public IReadOnlyList<string> Modes { get; } = ["By URL", "By song name"];

    [ObservableProperty]
    private string? _query;

    [ObservableProperty]
    private string _selectedMode = "By URL";

    [ObservableProperty]
    private string? _outputFolder;

    [ObservableProperty]
    private string? _resolvedUrl;

    public AudioDownloadViewModel(IJobService jobs, IFilePicker filePicker, IExternalToolLocator locator, IProcessRunner runner)
        : base(jobs, filePicker, locator, runner)
    {
    }

    public bool IsSearch => SelectedMode == "By song name";

    protected override string? OutputDescription => OutputFolder;

    /// <summary>
    /// IsSearch is computed, so it needs a manual change notification whenever the mode changes.
    /// </summary>
    partial void OnSelectedModeChanged(string value) => OnPropertyChanged(nameof(IsSearch));

    [RelayCommand]
    private async Task BrowseFolderAsync()
    {
        var folder = await FilePicker.PickFolderAsync("Choose a download folder");
        if (folder is not null)
        {
            OutputFolder = folder;
        }
    }

    [RelayCommand]
    private async Task DownloadAsync()
    {
        if (!ValidateTarget(out var target))
        {
            return;
        }

        // Checked before the tool checks so that a resumed run after install still has a valid
        // folder.
        if (string.IsNullOrWhiteSpace(OutputFolder) || !Directory.Exists(OutputFolder))
        {
            Status = "Choose an existing download folder.";
            return;
        }

        // Passing the command itself as retry means an install restarts the full validation
        // sequence.
        var ytdlp = EnsureTool("yt-dlp", DownloadAsync);
        if (ytdlp is null)
        {
            return;
        }

        // ffmpeg is never called directly; yt-dlp uses it for -x conversion to mp3, so it is
        // required up front.
        if (EnsureTool("ffmpeg", DownloadAsync) is null)
        {
            return;
        }

        // --newline puts each progress update on its own line for the line handler;
        // %(title)s.%(ext)s is yt-dlp's template for naming the file after the media title.
        var args = new List<string>
        {
            "--no-playlist",
            "--newline",
            "-x",
            "--audio-format", "mp3",
            "-o", Path.Combine(OutputFolder, "%(title)s.%(ext)s"),
            target
        };

        try
        {
            var handler = MediaToolHelpers.YtDlpProgressHandler();
            await Jobs.RunAsync("Downloading audio", async (progress, ct) =>
            {
                // A single handler instance is shared by both streams for the whole run.
                var result = await Runner.RunAsync(ytdlp, args, line => handler(line, progress), line => handler(line, progress), ct);
                if (result.ExitCode != 0)
                {
                    throw new InvalidOperationException(Tail(result.StandardError));
                }

                progress.Report(1);
            });

            Status = $"Saved MP3 to {OutputFolder}";
        }
        catch (OperationCanceledException)
        {
            Status = "Cancelled.";
        }
        catch (Exception ex)
        {
            Status = $"Error: {ex.Message}";
        }
    }

    [RelayCommand]
    private async Task GetLinkAsync()
    {
        if (!ValidateTarget(out var target))
        {
            return;
        }

        var ytdlp = EnsureTool("yt-dlp", GetLinkAsync);
        if (ytdlp is null)
        {
            return;
        }

        // -g prints direct media URLs instead of downloading; bestaudio/best falls back to a
        // combined format when no audio-only stream exists.
        var args = new[] { "--no-playlist", "-f", "bestaudio/best", "-g", target };

        try
        {
            string? url = null;
            await Jobs.RunAsync("Resolving safe link", async (progress, ct) =>
            {
                // No line handlers are passed; the URL is read from the complete standard output
                // once the process ends.
                var result = await Runner.RunAsync(ytdlp, args, null, null, ct);
                if (result.ExitCode != 0)
                {
                    throw new InvalidOperationException(Tail(result.StandardError));
                }

                // yt-dlp prints the direct URL(s); a format with both audio+video yields one URL per line.
                url = result.StandardOutput
                    .Split('\n')
                    .Select(l => l.Trim())
                    .LastOrDefault(l => l.StartsWith("http", StringComparison.OrdinalIgnoreCase));
                progress.Report(1);
            });

            // Set even when null, so a failed resolution clears any previously shown link.
            ResolvedUrl = url;
            Status = string.IsNullOrEmpty(url)
                ? "Could not resolve a direct link for this source."
                : "Resolved a safe direct link — open or copy it below.";
        }
        catch (OperationCanceledException)
        {
            Status = "Cancelled.";
        }
        catch (Exception ex)
        {
            Status = $"Error: {ex.Message}";
        }
    }

    [RelayCommand]
    private void OpenLink()
    {
        if (string.IsNullOrEmpty(ResolvedUrl))
        {
            return;
        }

        try
        {
            // UseShellExecute hands the URL to the system's default handler, normally the browser.
            Process.Start(new ProcessStartInfo(ResolvedUrl) { UseShellExecute = true });
        }
        catch
        {
            // Opening the browser is a convenience; the link is still shown for manual use.
        }
    }

    private bool ValidateTarget(out string target)
    {
        // Assigned up front because the out parameter must be set on every return path.
        target = string.Empty;
        if (string.IsNullOrWhiteSpace(Query))
        {
            Status = "Enter a URL or a song name.";
            return false;
        }

        if (IsSearch)
        {
            // ytsearch1: makes yt-dlp search and take only the first result; e.g. "song x" becomes
            // "ytsearch1:song x".
            target = "ytsearch1:" + Query.Trim();
            return true;
        }

        // Only absolute http and https URLs are accepted, so other schemes and relative text are
        // rejected.
        if (!Uri.TryCreate(Query.Trim(), UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
        {
            Status = "Enter a valid http(s) URL, or switch to 'By song name'.";
            return false;
        }

        target = Query.Trim();
        return true;
    }

    private static string Tail(string? text)
    {
        text = text?.Trim() ?? string.Empty;
        if (text.Length == 0)
        {
            return "The download tool reported an error.";
        }

        // Same tail rule as the base class but with 300 characters, e.g. 500 characters become
        // "..." plus the last 300.
        return text.Length <= 300 ? text : "..." + text[^300..];
    }
}
