/*
 * Fetches a named external tool from a fixed download address into a folder, writing to a .part
 * file first and reporting progress from 0 to 1. A plain download is renamed to the tool's name
 * plus .exe. A .zip download is unpacked, keeping only .exe files under a /bin/ path, and then
 * deleted. InstallAsync indexes the table directly, so callers check IsKnown first.
 */
using System.IO.Compression;

namespace CyreLio.Tools.Media;

/// <summary>
/// Downloads the Windows builds of the external tools into the app's tools folder.
/// </summary>
internal static class DependencyInstaller
{
    /// <summary>
    /// Tool names match case-insensitively, so "FFmpeg" finds the ffmpeg entry.
    /// </summary>
    private static readonly Dictionary<string, string> Sources = new(StringComparer.OrdinalIgnoreCase)
    {
        ["yt-dlp"] = "https://github.com/yt-dlp/yt-dlp/releases/latest/download/yt-dlp.exe",
        ["ffmpeg"] = "https://www.gyan.dev/ffmpeg/builds/ffmpeg-release-essentials.zip",
    };

    public static bool IsKnown(string tool) => Sources.ContainsKey(tool);

    public static async Task InstallAsync(string tool, string folder, IProgress<double> progress, CancellationToken ct)
    {
        var url = Sources[tool];
        Directory.CreateDirectory(folder);
        // The temporary name is the URL's last path segment plus ".part", e.g. yt-dlp.exe.part.
        var download = Path.Combine(folder, Path.GetFileName(new Uri(url).LocalPath) + ".part");

        using (var http = new HttpClient())
        using (var response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ct))
        {
            response.EnsureSuccessStatusCode();
            var total = response.Content.Headers.ContentLength;
            await using var source = await response.Content.ReadAsStreamAsync(ct);
            await using var target = File.Create(download);
            var buffer = new byte[81920];
            long done = 0;
            int read;
            while ((read = await source.ReadAsync(buffer, ct)) > 0)
            {
                await target.WriteAsync(buffer.AsMemory(0, read), ct);
                done += read;
                // The download fills 0 to 0.95 of the progress, e.g. 40 MB of 80 MB reports 0.475.
                // Without a Content-Length nothing is reported until the final 1.
                if (total > 0) progress.Report(0.95 * done / total.Value);
            }
        }

        if (url.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
        {
            // The archive holds ffmpeg.exe and ffprobe.exe under a versioned bin folder.
            using (var zip = ZipFile.OpenRead(download))
            {
                // Entries are flattened into the target folder by file name. The overwrite flag
                // lets a reinstall replace files from an earlier one.
                foreach (var entry in zip.Entries.Where(e => e.FullName.Contains("/bin/") && e.Name.EndsWith(".exe")))
                    entry.ExtractToFile(Path.Combine(folder, entry.Name), true);
            }
            File.Delete(download);
        }
        else
        {
            // Overwrite is on, so a reinstall replaces the existing executable of that name.
            File.Move(download, Path.Combine(folder, tool + ".exe"), true);
        }
        progress.Report(1);
    }
}
