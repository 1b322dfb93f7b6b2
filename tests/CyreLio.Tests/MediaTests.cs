/*
 * Runs the media tools built on ffmpeg and yt-dlp over short clips made with ffmpeg's lavfi
 * sources, then checks the outputs with ffprobe through MediaServer's helpers. The download tests
 * fetch from the single MediaServer that xUnit's class fixture shares across this class. The last
 * test feeds sample output lines straight to the progress parsers and records the fractions they
 * report.
 */
using CyreLio.Core.Services;
using CyreLio.Tools.Media;
using CyreLio.Tools.Media.ViewModels;

namespace CyreLio.Tests;

public class MediaTests : IClassFixture<MediaServer>
{
    private readonly MediaServer _server;
    private readonly string _dir = Harness.TempDir();

    public MediaTests(MediaServer server) => _server = server;

    private string Song()
    {
        var path = Path.Combine(_dir, "song.mp3");
        // Makes a 5-second 440 Hz sine tone encoded as MP3, long enough for a 1–3 s trim and a
        // full-length conversion.
        MediaServer.Run("ffmpeg", "-y", "-f", "lavfi", "-i", "sine=frequency=440:duration=5", path);
        return path;
    }

    private string Clip()
    {
        var path = Path.Combine(_dir, "clip.mp4");
        // Makes a 3-second 320x240 test pattern at 25 fps with a sine track, in H.264 and AAC.
        // -shortest ends the file with the shorter stream.
        MediaServer.Run("ffmpeg", "-y", "-f", "lavfi", "-i", "testsrc=size=320x240:rate=25:duration=3", "-f", "lavfi", "-i", "sine=duration=3",
            "-c:v", "libx264", "-pix_fmt", "yuv420p", "-c:a", "aac", "-shortest", path);
        return path;
    }

    [Fact]
    public async Task Convert_video_reencodes_scales_and_sets_the_frame_rate()
    {
        var vm = Harness.Open<ConvertVideoViewModel>("video.convert");
        vm.InputPath = Clip();
        vm.OutputPath = Path.Combine(_dir, "out.mkv");
        vm.SelectedFormat = "mkv";
        vm.SelectedCodec = "H.264 (libx264)";
        // From the 320x240 source, 480p gives 640x480, and 30 fps is written as the rate 30/1.
        vm.SelectedResolution = "480p";
        vm.SelectedFrameRate = "30";
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal($"Done. Saved to {vm.OutputPath}", vm.Status);
        Assert.Equal("h264,640,480,30/1", MediaServer.Probe(vm.OutputPath, "v", "codec_name,width,height,r_frame_rate"));
    }

    [Fact]
    public async Task Extract_audio_writes_the_sound_track_and_reports_ffmpeg_failures()
    {
        var vm = Harness.Open<ExtractAudioViewModel>("video.extractaudio");
        vm.InputPath = Clip();
        vm.OutputPath = Path.Combine(_dir, "sound.mp3");
        vm.SelectedFormat = "mp3";
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal("mp3", MediaServer.Probe(vm.OutputPath, "a", "codec_name"));
        // An empty probe result for the first video stream shows that the output carries audio
        // only.
        Assert.Equal("", MediaServer.Probe(vm.OutputPath, "v", "codec_name"));
        // The range allows a little slack around the 3-second source.
        Assert.InRange(MediaServer.Duration(vm.OutputPath), 2.8, 3.2);

        vm.InputPath = Path.Combine(_dir, "broken.mp4");
        File.WriteAllText(vm.InputPath, "not a video");
        await vm.RunCommand.ExecuteAsync(null);
        Assert.StartsWith("Error:", vm.Status);
        // The status carries ffmpeg's own error text for the undecodable input.
        Assert.Contains("Invalid data", vm.Status);
    }

    [Fact]
    public async Task Trim_audio_keeps_the_chosen_span()
    {
        var vm = Harness.Open<TrimAudioViewModel>("audio.trim");
        vm.InputPath = Song();
        vm.OutputPath = Path.Combine(_dir, "cut.mp3");
        vm.Start = "00:00:01";
        vm.End = "00:00:03";
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal($"Done. Saved to {vm.OutputPath}", vm.Status);
        // Trimming from 00:00:01 to 00:00:03 keeps about 2 seconds of the 5-second tone.
        Assert.InRange(MediaServer.Duration(vm.OutputPath), 1.8, 2.2);
    }

    [Fact]
    public async Task Convert_audio_writes_the_chosen_codec()
    {
        var vm = Harness.Open<ConvertAudioViewModel>("audio.convert");
        vm.InputPath = Song();
        vm.OutputPath = Path.Combine(_dir, "song.flac");
        vm.SelectedFormat = "flac";
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal("flac", MediaServer.Probe(vm.OutputPath, "a", "codec_name"));
        Assert.InRange(MediaServer.Duration(vm.OutputPath), 4.8, 5.2);
    }

    [Fact]
    public async Task Download_video_fetches_a_url_and_rejects_other_schemes()
    {
        var vm = Harness.Open<DownloadVideoViewModel>("video.download");
        vm.OutputFolder = _dir;
        // A non-http scheme is refused before any download starts.
        vm.Url = "file:///etc/passwd";
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal("Please enter a valid http(s) URL.", vm.Status);

        vm.Url = _server.Url("clip.mp4");
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal($"Done. Saved to {_dir}", vm.Status);
        // The saved file keeps the served clip's name and its codec, size and frame rate.
        Assert.Equal("h264,320,240,25/1", MediaServer.Probe(Path.Combine(_dir, "clip.mp4"), "v", "codec_name,width,height,r_frame_rate"));
    }

    [Fact]
    public async Task Download_audio_saves_an_mp3_and_resolves_a_direct_link()
    {
        var vm = Harness.Open<AudioDownloadViewModel>("audio.download");
        vm.OutputFolder = _dir;
        // An ftp link is refused, with a hint to search by song name instead.
        vm.Query = "ftp://example.org/a.mp3";
        await vm.DownloadCommand.ExecuteAsync(null);
        Assert.Equal("Enter a valid http(s) URL, or switch to 'By song name'.", vm.Status);

        vm.Query = _server.Url("song.mp3");
        await vm.DownloadCommand.ExecuteAsync(null);
        Assert.Equal($"Saved MP3 to {_dir}", vm.Status);
        Assert.Equal("mp3", MediaServer.Probe(Path.Combine(_dir, "song.mp3"), "a", "codec_name"));

        // For a served file, the resolved direct link is the file's own URL.
        await vm.GetLinkCommand.ExecuteAsync(null);
        Assert.Equal(_server.Url("song.mp3"), vm.ResolvedUrl);

        // An ffmpeg found in the app's tools folder, not on PATH, is the one yt-dlp converts with.
        var tools = Directory.CreateDirectory(Path.Combine(_dir, "tools")).FullName;
        foreach (var name in new[] { "ffmpeg", "ffprobe" })
        {
            File.WriteAllText(Path.Combine(tools, name), $"#!/bin/sh\ntouch '{tools}/used'\nexec '{new ExternalToolLocator().Locate(name)}' \"$@\"\n");
            // The script must be executable by the user before it can be launched.
            File.SetUnixFileMode(Path.Combine(tools, name), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        }
        // The locator hands out the tools-folder script for ffmpeg only. The "used" file then
        // shows that this path was taken when the served video clip was saved as an MP3.
        var bundled = new AudioDownloadViewModel(new JobService(), null!, new BundledFfmpeg(tools), new ProcessRunner())
        {
            OutputFolder = _dir,
            Query = _server.Url("clip.mp4"),
        };
        await bundled.DownloadCommand.ExecuteAsync(null);
        Assert.Equal($"Saved MP3 to {_dir}", bundled.Status);
        Assert.True(File.Exists(Path.Combine(tools, "used")));
    }

    private sealed class BundledFfmpeg(string tools) : IExternalToolLocator
    {
        /// <summary>
        /// Any other tool name, ffprobe included, falls through to the normal lookup.
        /// </summary>
        public string? Locate(string toolName) =>
            toolName == "ffmpeg" ? Path.Combine(tools, toolName) : new ExternalToolLocator().Locate(toolName);
    }

    /// <summary>
    /// Stores each reported value at once, in call order. Progress&lt;T&gt; posts its callbacks
    /// through a synchronization context or the thread pool, so values could arrive after the
    /// assertion.
    /// </summary>
    private sealed class Recorder : IProgress<double>
    {
        public List<double> Values { get; } = new();
        public void Report(double value) => Values.Add(value);
    }

    [Fact]
    public void Progress_is_read_from_ffmpeg_and_yt_dlp_lines_and_capped_below_done()
    {
        var ffmpeg = MediaToolHelpers.FfmpegProgressHandler();
        var recorder = new Recorder();
        // A time line seen before any Duration line reports nothing, because no total is known
        // yet.
        ffmpeg("frame=1 time=00:00:01.00 bitrate=1", recorder);
        ffmpeg("  Duration: 00:01:40.00, start: 0.000000, bitrate: 128 kb/s", recorder);
        // After a 100-second duration, a time of 25 s gives 0.25.
        ffmpeg("size=1kB time=00:00:25.00 bitrate=1", recorder);
        // A time of 120 s would give 1.2, but the value is capped at 0.99.
        ffmpeg("size=1kB time=00:02:00.00 bitrate=1", recorder);
        Assert.Equal(new[] { 0.25, 0.99 }, recorder.Values);

        var ytdlp = MediaToolHelpers.YtDlpProgressHandler();
        recorder.Values.Clear();
        ytdlp("[download]  42.5% of 3.00MiB at 1.00MiB/s", recorder);
        // A line without the [download] tag is ignored even though it holds a percentage.
        ytdlp("[info] no percent here 50%", recorder);
        // A full 100 % is also held at 0.99.
        ytdlp("[download] 100% of 3.00MiB", recorder);
        Assert.Equal(new[] { 0.425, 0.99 }, recorder.Values);
    }
}
