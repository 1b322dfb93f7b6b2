/*
 * Code-behind for the audio page: the Open Player click asks ResolvePlayerExecutable for a path
 * and starts the program through the shell only when a path is found, ignoring any failure to
 * start.
 */
using System;
using System.Diagnostics;
using System.IO;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace CyreLio.App.Views.Tools;

/// <summary>
/// Host view for the audio tool. It embeds the player control and offers a
/// launcher for the standalone player window (CyreLioMusicPlayer.exe).
/// Launching the window is an explicit user action, never something the tool
/// does on open.
/// </summary>
public partial class AudioPlayerView : UserControl
{
    public AudioPlayerView()
    {
        InitializeComponent();
    }

    private void OnOpenPlayer(object? sender, RoutedEventArgs e)
    {
        string? exe = ResolvePlayerExecutable();
        if (exe is null) return;
        try
        {
            Process.Start(new ProcessStartInfo(exe) { UseShellExecute = true });
        }
        catch
        {
            // Ignore — a failed launch should not break the host app's UI.
        }
    }

    /// <summary>
    /// Locates CyreLioMusicPlayer.exe. Deployed side-by-side it lives next to
    /// the host; during a solution build it lives in the MusicPlayer project's
    /// own output folder. Both are the supported layouts.
    /// </summary>
    private static string? ResolvePlayerExecutable()
    {
        string baseDir = AppContext.BaseDirectory;
        string exeName = OperatingSystem.IsWindows() ? "CyreLioMusicPlayer.exe" : "CyreLioMusicPlayer";
        string sideBySide = Path.Combine(baseDir, exeName);
        if (File.Exists(sideBySide)) return sideBySide;

        // Replace swaps every CyreLio.App in the base path for CyreLio.MusicPlayer, so
        // ...\CyreLio.App\bin\Debug\ becomes ...\CyreLio.MusicPlayer\bin\Debug\; if the name is
        // absent, the path is unchanged and this repeats the first check.
        string debugSibling = Path.Combine(
            baseDir.Replace("CyreLio.App", "CyreLio.MusicPlayer"),
            exeName);
        // Null makes OnOpenPlayer return without doing anything.
        return File.Exists(debugSibling) ? debugSibling : null;
    }
}
