namespace CyreLio.Core.Services;

/// <summary>Abstracts clipboard access so view models stay testable.</summary>
public interface IClipboardService
{
    /// <summary>
    /// Implementations supply clipboard text asynchronously because platform clipboard access is
    /// asynchronous.
    /// </summary>
    Task<string> GetTextAsync();

    Task SetTextAsync(string text);
}
