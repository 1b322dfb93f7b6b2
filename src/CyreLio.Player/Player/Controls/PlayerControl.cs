/*
 * Code-behind that turns user input on the player panel into calls on the AudioPlayerViewModel
 * found in DataContext, and does nothing when DataContext is anything else. Pressing the seek bar
 * sets IsSeeking, and releasing it converts the pointer position into seconds, seeks there and
 * clears the flag. The history and queue buttons find the row's entry through the sender's
 * DataContext and pass it to the matching command. Rename editing ends through CommitRename, which
 * fills in blank titles.
 */
using System;
using Avalonia.Controls;
using Avalonia.Input;
using CyreLio.Tools.Media;
using CyreLio.Tools.Media.ViewModels;

namespace CyreLio.Player.Controls;

public partial class PlayerControl : UserControl
{
    public PlayerControl()
    {
        InitializeComponent();

        // Passing true for handledEventsToo lets these handlers run even after the Slider itself
        // marks the pointer events handled.
        SeekSlider.AddHandler(PointerPressedEvent, OnSeekPressed, Avalonia.Interactivity.RoutingStrategies.Tunnel | Avalonia.Interactivity.RoutingStrategies.Bubble, true);
        SeekSlider.AddHandler(PointerReleasedEvent, OnSeekReleased, Avalonia.Interactivity.RoutingStrategies.Tunnel | Avalonia.Interactivity.RoutingStrategies.Bubble, true);
    }

    /// <summary>Set by InitializeComponent, which builds the slider in code.</summary>
    private Slider SeekSlider = null!;

    private AudioPlayerViewModel? ViewModel => DataContext as AudioPlayerViewModel;

    private void OnSeekPressed(object? sender, PointerPressedEventArgs e)
    {
        if (ViewModel is { } vm)
            vm.IsSeeking = true;
    }

    private void OnSeekReleased(object? sender, PointerReleasedEventArgs e)
    {
        if (ViewModel is not { } vm) return;

        if (sender is Slider slider)
        {
            // On release we compute value straight from the pointer's X position
            // against the slider's actual width.
            if (vm.DurationSeconds > 0)
                SeekFromPointer(vm, slider, e);

            vm.IsSeeking = false;
        }
    }

    private static void SeekFromPointer(AudioPlayerViewModel vm, Slider slider, PointerEventArgs e)
    {
        var width = slider.Bounds.Width;
        if (width <= 0) return;

        // Clamping covers releases past either end of the bar; for example, width 200 and X 50
        // give 0.25, and a 240-second duration then gives 60 seconds.
        double pos = Math.Clamp(e.GetPosition(slider).X / width, 0, 1);
        double seconds = pos * vm.DurationSeconds;
        slider.Value = seconds;
        vm.SeekTo(seconds);
    }

    private void OnHistoryDoubleTapped(object? sender, TappedEventArgs e)
    {
        if (ViewModel is not { } vm) return;

        // The DataContext of e.Source is the row's entry, and a row being renamed is not played,
        // so double-clicking in its text box doesn't start it.
        if (e.Source is Control c && c.DataContext is AudioHistoryEntry entry && !entry.IsEditing)
            vm.PlayFromHistoryCommand.Execute(entry);
    }

    private void OnRenameClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        if (ViewModel is not { } vm) return;
        if (sender is Control c && c.DataContext is AudioHistoryEntry entry)
            vm.RenameEntryCommand.Execute(entry);
    }

    private void OnDeleteClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        if (ViewModel is not { } vm) return;
        if (sender is Control c && c.DataContext is AudioHistoryEntry entry)
            vm.DeleteEntryCommand.Execute(entry);
    }

    private void OnAddToQueueClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        if (ViewModel is not { } vm) return;
        if (sender is Control c && c.DataContext is AudioHistoryEntry entry)
            vm.AddToQueueCommand.Execute(entry);
    }

    private void OnRemoveFromQueueClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        if (ViewModel is not { } vm) return;
        // A queue row wraps a history entry, and the command receives the wrapped Entry.
        if (sender is Control c && c.DataContext is QueueEntryView qe)
            vm.RemoveFromQueueCommand.Execute(qe.Entry);
    }

    private void OnRenameKeyDown(object? sender, KeyEventArgs e)
    {
        // Escape commits the typed text just as Enter does; it does not revert it.
        if (e.Key is Key.Return or Key.Escape)
        {
            if (sender is Control c && c.DataContext is AudioHistoryEntry entry)
            {
                CommitRename(entry);
                e.Handled = true;
            }
        }
    }

    private void OnRenameCommitted(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        if (sender is Control c && c.DataContext is AudioHistoryEntry entry)
            CommitRename(entry);
    }

    private static void CommitRename(AudioHistoryEntry entry)
    {
        // A whitespace-only title such as "   " becomes "Untitled"; any other title is kept as
        // typed, without trimming.
        if (string.IsNullOrWhiteSpace(entry.Title))
            entry.Title = "Untitled";
        entry.IsEditing = false;
    }
}
