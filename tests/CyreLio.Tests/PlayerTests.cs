/*
 * Tests the audio player view model against a song from the shared media server under Avalonia's
 * headless platform. It also checks that the music player window builds its player control.
 * Playback state changes arrive over time, so Until pumps the UI dispatcher while it polls.
 */
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CyreLio.MusicPlayer.ViewModels;
using CyreLio.MusicPlayer.Views;
using CyreLio.Player.Controls;
using CyreLio.Tools.Media.ViewModels;

namespace CyreLio.Tests;

public class PlayerTests : IClassFixture<MediaServer>
{
    private readonly MediaServer _server;

    public PlayerTests(MediaServer server) => _server = server;

    private static async Task Until(Func<bool> condition)
    {
        // Polls up to 200 times with 50 ms waits, about 10 seconds, running queued UI jobs each
        // round. The final assert fails the test if the condition never held.
        for (int i = 0; i < 200 && !condition(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(50);
        }
        Assert.True(condition());
    }

    [AvaloniaFact]
    public async Task Player_plays_a_served_song_seeks_pauses_and_keeps_history_and_queue()
    {
        using var vm = Harness.Open<AudioPlayerViewModel>("audio.player");
        vm.SearchText = _server.Url("song.mp3");
        await vm.PlayCommand.ExecuteAsync(null);
        Assert.Equal("Playing song", vm.StatusText);
        // The duration is known only once playback has started, so the test waits for both before
        // checking the m:ss text of the 5-second tone.
        await Until(() => vm.IsPlaying && vm.DurationSeconds > 4.5);
        Assert.Equal("0:05", vm.DurationText);

        vm.SeekTo(2);
        await Until(() => vm.PositionSeconds >= 2);
        vm.PlayPauseCommand.Execute(null);
        await Until(() => !vm.IsPlaying);

        var entry = vm.FilteredHistory[0];
        Assert.Equal(vm.SearchText, entry.Url);
        vm.RenameEntryCommand.Execute(entry);
        Assert.True(entry.IsEditing);
        entry.Title = "Renamed sine";
        // A fresh AudioHistory reads the stored entries, so the new title must already be saved,
        // under the temporary XDG_DATA_HOME that Harness sets.
        Assert.Contains(new CyreLio.Tools.Media.AudioHistory().Entries, e => e.Url == entry.Url && e.Title == "Renamed sine");
        // The filter ignores case, so "renamed" matches "Renamed sine".
        vm.HistoryFilter = "renamed";
        Assert.Contains(entry, vm.FilteredHistory);
        vm.HistoryFilter = "no such song";
        Assert.True(vm.IsHistoryEmpty);
        vm.HistoryFilter = null;

        vm.AddToQueueCommand.Execute(entry);
        Assert.True(vm.HasQueue);
        Assert.Equal("Added \"Renamed sine\" to the queue.", vm.StatusText);
        vm.RemoveFromQueueCommand.Execute(entry);
        Assert.False(vm.HasQueue);
        await vm.NextCommand.ExecuteAsync(null);
        // With its only entry removed, the queue is empty, and Next reports that instead of
        // playing.
        Assert.Equal("The queue is empty.", vm.StatusText);

        vm.DeleteEntryCommand.Execute(entry);
        Assert.DoesNotContain(entry, vm.FilteredHistory);
    }

    [AvaloniaFact]
    public void Music_player_window_builds_its_view_model_and_player_control()
    {
        var window = new MainWindow();
        var vm = new MainWindowViewModel(() => window);
        window.DataContext = vm;
        // Showing the window builds its visual tree, which the descendant search needs.
        window.Show();
        var control = window.GetVisualDescendants().OfType<PlayerControl>().Single();
        Assert.Same(vm.Player, control.DataContext);
        window.Close();
    }
}
