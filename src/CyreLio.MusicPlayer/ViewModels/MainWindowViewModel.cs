using Avalonia.Controls;
using CyreLio.Core.Services;
using CyreLio.Tools.Media;
using CyreLio.Tools.Media.ViewModels;

namespace CyreLio.MusicPlayer.ViewModels;

/// <summary>
/// The standalone player: the player view model and the job service that reports its downloads.
/// </summary>
public sealed class MainWindowViewModel
{
    public MainWindowViewModel(Func<TopLevel?> window)
    {
        Player = new AudioPlayerViewModel(
            Downloads,
            new AvaloniaFilePicker(window),
            new ExternalToolLocator(),
            new ProcessRunner(),
            new AudioHistory());
    }

    public JobService Downloads { get; } = new();

    public AudioPlayerViewModel Player { get; }
}
