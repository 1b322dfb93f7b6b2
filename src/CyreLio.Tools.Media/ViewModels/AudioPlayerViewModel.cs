/*
 * The in-app player: SearchText (a URL or a song name) goes to yt-dlp, which resolves the best
 * audio stream and its details; the bytes are fetched into memory through the job service and
 * played by LibVLC from that memory. Played songs go into the shared history, which can be
 * filtered, renamed, deleted and queued; Next takes the head of the queue.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Framework;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;
using LibVLCSharp.Shared;

namespace CyreLio.Tools.Media.ViewModels;

public sealed partial class AudioPlayerViewModel : ToolViewModelBase, IDisposable
{
    /// <summary>
    /// Static, so every player in the process shares the single LibVLC that Vlc() creates on first
    /// use.
    /// </summary>
    private static LibVLC? _vlc;
    private readonly IExternalToolLocator _locator;
    private readonly IProcessRunner _runner;
    private readonly IAudioHistory _history;
    /// <summary>
    /// Captured at construction so OnUi can post LibVLC callbacks back to it. It is null when the
    /// view model is built off a UI thread, and then callbacks run inline.
    /// </summary>
    private readonly SynchronizationContext? _ui = SynchronizationContext.Current;
    private MediaPlayer? _player;
    private LibVLCSharp.Shared.Media? _media;
    private AudioHistoryEntry? _current;
    /// <summary>
    /// SetPosition sets this while it writes PositionSeconds, so OnPositionSecondsChanged can tell
    /// playback updates from user seeks.
    /// </summary>
    private bool _fromPlayer;

    [ObservableProperty] private SongMetadata? _nowPlaying;
    [ObservableProperty] private string? _statusText = "Ready to play";
    [ObservableProperty] private bool _isBusy;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(IsSearching))] private string? _searchText;
    [ObservableProperty] private bool _isPlaying;
    [ObservableProperty] private bool _hasMedia;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(DurationText))] private double _durationSeconds;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(PositionText))] private double _positionSeconds;
    /// <summary>
    /// Ranges from 0 to 1. OnVolumeChanged and Start scale it to LibVLC's 0–100 volume.
    /// </summary>
    [ObservableProperty] private double _volume = 0.8;
    [ObservableProperty] private bool _isSeeking;
    [ObservableProperty] private string? _nowPlayingTitle;
    [ObservableProperty] private string? _nowPlayingSubtitle;
    [ObservableProperty] private bool _isDependencyMissing;
    [ObservableProperty] private string? _missingDependencyName;
    [ObservableProperty] private string? _historyFilter;

    public AudioPlayerViewModel(IJobService jobs, IFilePicker filePicker, IExternalToolLocator locator, IProcessRunner runner, IAudioHistory history)
        : base(jobs, filePicker)
    {
        _locator = locator;
        _runner = runner;
        _history = history;
        // The filtered history and the numbered queue are rebuilt in full on any change to the
        // shared collections.
        _history.Entries.CollectionChanged += (_, _) => RefreshHistory();
        _history.Queue.CollectionChanged += (_, _) => RefreshQueue();
        RefreshHistory();
        RefreshQueue();
    }

    public AppLogger Logger { get; } = new();

    /// <summary>True while a search or fetch runs, so Enter does not start a second one.</summary>
    public bool IsSearching => IsBusy;

    public string PositionText => Clock(PositionSeconds);

    public string DurationText => Clock(DurationSeconds);

    public ObservableCollection<AudioHistoryEntry> FilteredHistory { get; } = new();

    public bool IsHistoryEmpty => FilteredHistory.Count == 0;

    public ObservableCollection<QueueEntryView> Queue { get; } = new();

    public bool HasQueue => Queue.Count > 0;

    partial void OnIsBusyChanged(bool value) => OnPropertyChanged(nameof(IsSearching));

    partial void OnHistoryFilterChanged(string? value) => RefreshHistory();

    partial void OnVolumeChanged(double value)
    {
        // For example, 0.756 becomes 76, and values outside 0..1 become 0 or 100.
        if (_player is not null) _player.Volume = (int)Math.Round(Math.Clamp(value, 0, 1) * 100);
    }

    /// <summary>A drag on the seek bar seeks on release; a value set from playback never seeks.</summary>
    partial void OnPositionSecondsChanged(double value)
    {
        if (!_fromPlayer && !IsSeeking) SeekTo(value);
    }

    public void SeekTo(double seconds)
    {
        if (_player is null || !HasMedia) return;
        // The value is clamped to the known duration and converted to milliseconds. While
        // DurationSeconds is still 0 after a new song starts, any seek lands at 0.
        _player.Time = (long)(Math.Clamp(seconds, 0, DurationSeconds) * 1000);
    }

    public Task ExecuteSearchAsync() => PlayAsync();

    [RelayCommand]
    public async Task PlayAsync()
    {
        var text = SearchText?.Trim();
        if (string.IsNullOrEmpty(text))
        {
            StatusText = "Type a song name or paste a link.";
            return;
        }
        // Only absolute http or https addresses count as links. Anything else becomes a yt-dlp
        // search for the first result, e.g. "lofi beats" → "ytsearch1:lofi beats".
        bool isUrl = Uri.TryCreate(text, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        await FetchAndPlayAsync(isUrl ? text : $"ytsearch1:{text}");
    }

    [RelayCommand]
    private void ClearSearch() => SearchText = string.Empty;

    [RelayCommand]
    private void PlayPause()
    {
        if (_player is null || !HasMedia) return;
        // A playing song pauses, a paused one resumes, and any other state (stopped or ended)
        // plays the current media again.
        if (_player.IsPlaying) _player.SetPause(true);
        else if (_player.State is VLCState.Paused) _player.SetPause(false);
        else _player.Play();
    }

    [RelayCommand]
    private void Previous() => SeekTo(0);

    [RelayCommand]
    private async Task NextAsync()
    {
        // The head is dequeued before fetching, so a failed fetch still uses it up.
        if (_history.Queue.Count == 0)
        {
            StatusText = "The queue is empty.";
            return;
        }
        var next = _history.Queue[0];
        _history.Queue.RemoveAt(0);
        await FetchAndPlayAsync(next.Url, next);
    }

    [RelayCommand]
    private void Stop()
    {
        _player?.Stop();
        IsPlaying = false;
        // Going through SetPosition means resetting to 0 does not issue a seek.
        SetPosition(0);
    }

    [RelayCommand]
    private void InstallDependency() =>
        StatusText = $"Install {MissingDependencyName} and add it to PATH, or place it in the app's 'tools' folder, then try again.";

    [RelayCommand]
    private Task PlayFromHistoryAsync(AudioHistoryEntry? entry) =>
        entry is null ? Task.CompletedTask : FetchAndPlayAsync(entry.Url, entry);

    [RelayCommand]
    private void RenameEntry(AudioHistoryEntry? entry)
    {
        if (entry is not null) entry.IsEditing = true;
    }

    [RelayCommand]
    private void DeleteEntry(AudioHistoryEntry? entry)
    {
        if (entry is not null) _history.Remove(entry);
    }

    [RelayCommand]
    private void AddToQueue(AudioHistoryEntry? entry)
    {
        if (entry is null) return;
        _history.Queue.Add(entry);
        StatusText = $"Added \"{entry.Title}\" to the queue.";
    }

    [RelayCommand]
    private void RemoveFromQueue(AudioHistoryEntry? entry)
    {
        if (entry is not null) _history.Queue.Remove(entry);
    }

    private async Task FetchAndPlayAsync(string target, AudioHistoryEntry? entry = null)
    {
        var ytdlp = _locator.Locate("yt-dlp");
        // The check runs on each play, so installing yt-dlp between attempts clears the missing
        // flag.
        IsDependencyMissing = ytdlp is null;
        MissingDependencyName = ytdlp is null ? "yt-dlp" : null;
        if (ytdlp is null)
        {
            StatusText = "yt-dlp was not found.";
            return;
        }

        IsBusy = true;
        StatusText = "Searching...";
        try
        {
            JsonElement info = default;
            byte[] audio = [];
            await Jobs.RunAsync("Fetching audio", async (progress, ct) =>
            {
                // -j prints the resolved details as JSON without downloading. -f bestaudio/best
                // picks the best audio-only format, or the best combined one if none exists.
                // --no-playlist keeps a playlist link to one item.
                var result = await _runner.RunAsync(ytdlp, ["--no-playlist", "-f", "bestaudio/best", "-j", target], null, null, ct);
                // The last non-empty line of stderr becomes the status message, with a fallback
                // when stderr is empty.
                if (result.ExitCode != 0)
                    throw new Download.Exceptions.DownloadSourceException(Last(result.StandardError) ?? "yt-dlp could not resolve the audio.");
                // Only the last non-empty stdout line is parsed as the JSON result.
                var json = Last(result.StandardOutput) ?? throw new Download.Exceptions.DownloadSourceException("No result was found.");
                // Clone gives an element independent of the JsonDocument, so it stays readable
                // after the job lambda returns.
                info = JsonDocument.Parse(json).RootElement.Clone();
                // Progress runs 0.05 after resolving, 0.05–0.95 while downloading, and 1 at the
                // end.
                progress.Report(0.05);
                StatusText = "Downloading audio...";
                audio = await DownloadAsync(Text(info, "url")!, progress, ct);
                progress.Report(1);
            });

            // History keys on the page address rather than the direct stream URL, so replaying an
            // entry resolves a fresh stream.
            var url = Text(info, "webpage_url") ?? target;
            // A history or queue entry's own title wins over the reported one, which keeps user
            // renames.
            var title = entry?.Title ?? Text(info, "title") ?? "Untitled";
            NowPlaying = new SongMetadata(
                $"{title}.{Text(info, "ext") ?? "audio"}",
                $"{audio.Length / 1024.0 / 1024.0:0.00} MB",
                info.TryGetProperty("abr", out var abr) && abr.ValueKind == JsonValueKind.Number ? $"{abr.GetDouble():0} kbps" : "—",
                Text(info, "extractor_key") ?? "—",
                Text(info, "artist") ?? Text(info, "uploader") ?? "—",
                Text(info, "license") ?? "—",
                info.TryGetProperty("duration", out var d) && d.ValueKind == JsonValueKind.Number ? Clock(d.GetDouble()) : "—",
                url);
            NowPlayingTitle = title;
            // When neither artist nor uploader is known, the subtitle falls back to the extractor
            // name.
            NowPlayingSubtitle = NowPlaying.Artist == "—" ? NowPlaying.Source : NowPlaying.Artist;
            // A replay passes the same entry object to Add, which moves it to the top instead of
            // listing it again.
            _current = entry ?? new AudioHistoryEntry { Title = title, Url = url };
            _history.Add(_current);
            Start(audio);
            StatusText = $"Playing {title}";
        }
        catch (OperationCanceledException) { StatusText = "Cancelled."; }
        catch (Exception ex) { StatusText = $"Error: {ex.Message}"; }
        finally { IsBusy = false; }
    }

    private static async Task<byte[]> DownloadAsync(string url, IProgress<double> progress, CancellationToken ct)
    {
        using var http = new HttpClient();
        using var response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ct);
        response.EnsureSuccessStatusCode();
        var total = response.Content.Headers.ContentLength;
        await using var source = await response.Content.ReadAsStreamAsync(ct);
        var memory = new MemoryStream();
        var buffer = new byte[81920];
        int read;
        while ((read = await source.ReadAsync(buffer, ct)) > 0)
        {
            memory.Write(buffer, 0, read);
            // Download progress maps into 0.05–0.95, so half the bytes reports 0.05 + 0.45 = 0.5.
            if (total > 0) progress.Report(0.05 + 0.9 * memory.Length / total.Value);
        }
        // The whole file is held in memory, and Start plays it through a MemoryStream over this
        // array.
        return memory.ToArray();
    }

    private void Start(byte[] audio)
    {
        if (_player is null)
        {
            // The player is created once and reused for every song, so the handlers below are
            // attached only once.
            _player = new MediaPlayer(Vlc());
            _player.Volume = (int)Math.Round(Volume * 100);
            _player.Playing += (_, _) => OnUi(() => IsPlaying = true);
            _player.Paused += (_, _) => OnUi(() => IsPlaying = false);
            _player.Stopped += (_, _) => OnUi(() => IsPlaying = false);
            _player.LengthChanged += (_, e) => OnUi(() => DurationSeconds = e.Length / 1000.0);
            // While the user drags, playback time is not pushed into the seek bar. SetPosition
            // keeps each update from seeking.
            _player.TimeChanged += (_, e) => OnUi(() => { if (!IsSeeking) SetPosition(e.Time / 1000.0); });
            _player.EncounteredError += (_, _) => OnUi(() => StatusText = "The audio could not be played.");
            // LibVLC must not be called back from its own event thread, so the next song starts
            // on the UI side.
            _player.EndReached += (_, _) => OnUi(() =>
            {
                IsPlaying = false;
                // Playback continues only when something is queued; Next dequeues the head and
                // fetches it.
                if (_history.Queue.Count > 0) NextCommand.Execute(null);
            });
        }

        // The previous Media is disposed only after the player has switched to the new one.
        var old = _media;
        _media = new LibVLCSharp.Shared.Media(Vlc(), new StreamMediaInput(new MemoryStream(audio)));
        SetPosition(0);
        // The duration stays at 0 until LengthChanged reports the new length.
        DurationSeconds = 0;
        HasMedia = true;
        _player.Play(_media);
        old?.Dispose();
    }

    /// <summary>
    /// One LibVLC for the process; CYRELIO_AUDIO_OUTPUT names VLC's audio output module (for
    /// example "adummy" on a machine with no sound device).
    /// </summary>
    private static LibVLC Vlc()
    {
        if (_vlc is not null) return _vlc;
        LibVLCSharp.Shared.Core.Initialize();
        var output = Environment.GetEnvironmentVariable("CYRELIO_AUDIO_OUTPUT");
        // --no-video keeps LibVLC audio-only. A blank or unset variable leaves VLC's default
        // output.
        _vlc = string.IsNullOrWhiteSpace(output) ? new LibVLC("--no-video") : new LibVLC("--no-video", $"--aout={output}");
        return _vlc;
    }

    private void SetPosition(double seconds)
    {
        // The flag brackets the assignment because OnPositionSecondsChanged runs inside the setter
        // and must skip the seek.
        _fromPlayer = true;
        PositionSeconds = seconds;
        _fromPlayer = false;
    }

    private void OnUi(Action action)
    {
        // Post queues the action to run later on the UI thread, not before OnUi returns.
        if (_ui is null) action();
        else _ui.Post(_ => action(), null);
    }

    private void RefreshHistory()
    {
        FilteredHistory.Clear();
        // Matching is a case-insensitive substring test on the trimmed filter. A blank filter
        // shows every entry in history order.
        foreach (var e in _history.Entries.Where(e => string.IsNullOrWhiteSpace(HistoryFilter)
            || e.Title.Contains(HistoryFilter.Trim(), StringComparison.OrdinalIgnoreCase)))
            FilteredHistory.Add(e);
        OnPropertyChanged(nameof(IsHistoryEmpty));
    }

    private void RefreshQueue()
    {
        Queue.Clear();
        // Positions are 1-based, so the head of the queue shows as 1.
        for (int i = 0; i < _history.Queue.Count; i++)
            Queue.Add(new QueueEntryView(i + 1, _history.Queue[i]));
        OnPropertyChanged(nameof(HasQueue));
    }

    /// <summary>
    /// Returns null unless the element is an object with a string-valued property, so numbers,
    /// nulls and a default JsonElement all give null.
    /// </summary>
    private static string? Text(JsonElement e, string name) =>
        e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

    /// <summary>
    /// For example, "a\n\n b \n" gives "b", and empty text gives null.
    /// </summary>
    private static string? Last(string text) =>
        text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).LastOrDefault();

    private static string Clock(double seconds)
    {
        // Negative input shows as 0:00. Under an hour, 125 s shows as 2:05; from an hour up, 3725
        // s shows as 1:02:05.
        var t = TimeSpan.FromSeconds(Math.Max(0, seconds));
        return t.TotalHours >= 1 ? t.ToString(@"h\:mm\:ss", CultureInfo.InvariantCulture) : t.ToString(@"m\:ss", CultureInfo.InvariantCulture);
    }

    public void Dispose()
    {
        // The player is stopped before it is disposed. The shared LibVLC is not disposed here.
        _player?.Stop();
        _player?.Dispose();
        _media?.Dispose();
    }
}
