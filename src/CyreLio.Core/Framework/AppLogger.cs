using System.Diagnostics;

namespace CyreLio.Core.Framework;

/// <summary>
/// Appends tagged, timestamped lines to a log file (LocalAppData/CyreLio/logs/app.log by default).
/// </summary>
public sealed class AppLogger(string file)
{
    private readonly SemaphoreSlim _gate = new(1, 1);

    public AppLogger() : this(Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyreLio", "logs", "app.log")) { }

    public async Task LogAsync(string message, string tag)
    {
        await _gate.WaitAsync();
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            await File.AppendAllTextAsync(file, $"{DateTime.Now:O} {tag} {message}{Environment.NewLine}");
        }
        finally { _gate.Release(); }
    }

    /// <summary>Logs how long <paramref name="name"/> took when the result is disposed.</summary>
    public IDisposable StartStopwatch(string name) => new Timing(this, name);

    private sealed class Timing(AppLogger logger, string name) : IDisposable
    {
        private readonly Stopwatch _watch = Stopwatch.StartNew();

        public void Dispose() => _ = logger.LogAsync($"{name} took {_watch.ElapsedMilliseconds} ms", "[Timing]");
    }
}
