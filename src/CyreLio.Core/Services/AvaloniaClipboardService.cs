using Avalonia.Controls;
using Avalonia.Input.Platform;

namespace CyreLio.Core.Services;

/// <summary>
/// Clipboard text through the clipboard of the window that <paramref name="window"/> returns.
/// </summary>
public sealed class AvaloniaClipboardService(Func<TopLevel?> window) : IClipboardService
{
    public async Task<string> GetTextAsync() =>
        window()?.Clipboard is { } clipboard ? await clipboard.TryGetTextAsync() ?? string.Empty : string.Empty;

    public async Task SetTextAsync(string text)
    {
        if (window()?.Clipboard is { } clipboard) await clipboard.SetTextAsync(text);
    }
}
