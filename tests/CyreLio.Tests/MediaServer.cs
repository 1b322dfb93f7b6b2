/*
 * Runs a shell-script media server on a free loopback port and offers static ffmpeg and ffprobe
 * helpers for making and inspecting files. The constructor returns only once the server answers a
 * HEAD request for clip.mp4. Dispose kills the script together with its child processes.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace CyreLio.Tests;

/// <summary>Starts stubs/media-server.sh on a free loopback port for the tests that use yt-dlp.</summary>
public sealed class MediaServer : IDisposable
{
    private readonly Process _process;

    public MediaServer()
    {
        // Binding port 0 lets the OS choose a free port, and the listener is stopped at once so
        // the script can bind that number.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Walks up from the test binaries' folder until it finds one that holds a stubs folder.
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root)!;
        _process = Process.Start(new ProcessStartInfo(Path.Combine(root, "stubs", "media-server.sh"), Port.ToString()) { RedirectStandardError = true })!;
        using var http = new HttpClient();
        // Makes up to 100 tries 200 ms apart, about 20 seconds, before throwing.
        for (int i = 0; i < 100; i++)
        {
            // Only an HttpRequestException, such as a refused connection or a failure status,
            // counts as not ready yet. Any other exception ends the constructor.
            try { http.Send(new HttpRequestMessage(HttpMethod.Head, Url("clip.mp4"))).EnsureSuccessStatusCode(); return; }
            catch (HttpRequestException) { Thread.Sleep(200); }
        }
        throw new InvalidOperationException("The stub media server did not start.");
    }

    public int Port { get; }

    public string Url(string file) => $"http://127.0.0.1:{Port}/{file}";

    public void Dispose() => _process.Kill(true);

    /// <summary>Runs ffmpeg or ffprobe and returns what it printed on standard output.</summary>
    public static string Run(string program, params string[] args)
    {
        // Standard error is redirected and drained as well, and only the trimmed standard output
        // is returned.
        using var process = Process.Start(new ProcessStartInfo(program, args) { RedirectStandardOutput = true, RedirectStandardError = true })!;
        var output = process.StandardOutput.ReadToEnd();
        process.StandardError.ReadToEnd();
        process.WaitForExit();
        return output.Trim();
    }

    /// <summary>Codec name, width and duration of the first stream of a kind ("a" or "v").</summary>
    public static string Probe(string path, string stream, string entries) =>
        Run("ffprobe", "-v", "error", "-select_streams", stream + ":0", "-show_entries", "stream=" + entries, "-of", "csv=p=0", path);

    /// <summary>
    /// format=duration gives the container length in seconds, parsed with the invariant culture to
    /// match ffprobe's dot decimal separator.
    /// </summary>
    public static double Duration(string path) =>
        double.Parse(Run("ffprobe", "-v", "error", "-show_entries", "format=duration", "-of", "csv=p=0", path), System.Globalization.CultureInfo.InvariantCulture);
}
