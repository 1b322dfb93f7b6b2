/*
 * Code-behind for a player control: the constructor loads its layout, and the click handlers read
 * the PlayerViewModel from DataContext to copy the playing file's name or open its location, doing
 * nothing when no view model is set.
 */
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform.Storage;
using CyreLio.UI.ViewModels;
using CyreLio.Utilities;
using CyreLio.UI.Util.Media;
using CyreLio.Core.Framework.Services;

namespace CyreLio.Controls;

/// <summary>The media player UI: search bar, now-playing, transport, seek and volume.</summary>
public sealed partial class PlayerControl : UserControl
{
    public PlayerControl()
    {
        InitializeComponent();
    }

    private PlayerViewModel? ViewModel => DataContext as PlayerViewModel;

    private void Log(string message, string level = "Info")
    {
        ViewModel?.Logger?.LogAsync(message, ASyncLogHelper.TagPrefix + $"[{level}]");
    }

    private void OnCopyClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        if (ViewModel?.NowPlaying is { } n)
            VisualCommandService.CopyToClipboard(n.FileName);
    }

    private void OnLocationClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        // Only a playing item has a location; with nothing playing there is nothing to open.
        if (ViewModel?.NowPlaying is { } n)
            VisualCommandService.GoToStorage(n.Source);
    }
}
