using System.Diagnostics;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input.Platform;

namespace CyreLio.Core.Framework.Services;

/// <summary>
/// Small desktop actions the player's buttons ask for: copy text, show a file's folder.
/// </summary>
public static class VisualCommandService
{
    public static void CopyToClipboard(string text)
    {
        if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime { MainWindow.Clipboard: { } clipboard })
            _ = clipboard.SetTextAsync(text);
    }

    /// <summary>Opens the folder holding <paramref name="path"/>, or the path itself when it is a folder.</summary>
    public static void GoToStorage(string? path)
    {
        if (string.IsNullOrWhiteSpace(path)) return;
        var folder = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
        if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return;
        try { Process.Start(new ProcessStartInfo(folder) { UseShellExecute = true }); }
        catch { /* no file manager on this machine */ }
    }
}
