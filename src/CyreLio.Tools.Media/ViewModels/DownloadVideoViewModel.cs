/*
 * Downloads a video, or just its audio, from an http(s) URL by running yt-dlp into a chosen
 * folder. BrowseFolderAsync fills OutputFolder. RunAsync checks the URL and the folder, builds the
 * yt-dlp options, and passes them with a yt-dlp progress handler to RunToolAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;

namespace CyreLio.Tools.Media.ViewModels;

public sealed partial class DownloadVideoViewModel : ProcessToolViewModelBase
{
    [ObservableProperty]
    private string? _url;

    [ObservableProperty]
    private string? _outputFolder;

    [ObservableProperty]
    private bool _audioOnly;

    public DownloadVideoViewModel(IJobService jobs, IFilePicker filePicker, IExternalToolLocator locator, IProcessRunner runner)
        : base(jobs, filePicker, locator, runner)
    {
    }

    /// <summary>
    /// The target is a folder rather than one file, because yt-dlp names the file itself.
    /// </summary>
    protected override string OutputDescription => OutputFolder;

    [RelayCommand]
    private async Task BrowseFolderAsync()
    {
        var path = await FilePicker.PickFolderAsync("Choose a download folder");
        if (path is not null)
        {
            OutputFolder = path;
        }
    }

    [RelayCommand]
    private async Task RunAsync()
    {
        if (!IsValidUrl(Url))
        {
            Status = "Please enter a valid http(s) URL.";
            return;
        }

        if (string.IsNullOrWhiteSpace(OutputFolder) || !Directory.Exists(OutputFolder))
        {
            Status = "Please choose an existing download folder.";
            return;
        }

        // --no-playlist fetches only the single video when the URL also names a playlist.
        // --newline prints each progress update on its own line instead of rewriting one line. The
        // -o template names the file from the video title and its real extension.
        var args = new List<string>
        {
            "--no-playlist",
            "--newline",
            "-o", Path.Combine(OutputFolder, "%(title)s.%(ext)s")
        };

        // -x keeps only the audio, converted to mp3.
        if (AudioOnly)
        {
            args.Add("-x");
            args.Add("--audio-format");
            args.Add("mp3");
        }

        // The URL goes after all options.
        args.Add(Url);

        await RunToolAsync("Downloading", "yt-dlp", args, MediaToolHelpers.YtDlpProgressHandler());
    }

    private static bool IsValidUrl(string url)
    {
        // Relative text such as "example.com" is not absolute and fails, and schemes such as ftp
        // or file are refused. A null url also makes TryCreate return false.
        return Uri.TryCreate(url, UriKind.Absolute, out var uri)
               && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
}
