/*
 * Shows the clipboard history held in a shared ClipboardStore as a searchable list, and lets the
 * user copy, pin, delete or clear items and strip formatting from the clipboard. Filtered is
 * rebuilt from scratch whenever the store's Items collection raises CollectionChanged or the
 * search text changes, with pinned items placed first. Commands change the store, and that change
 * drives the rebuild through the subscription set up in the constructor.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;
using CyreLio.Tools.Productivity.Services;

namespace CyreLio.Tools.Productivity.ViewModels;

public sealed partial class ClipboardManagerViewModel : ObservableObject, IToolViewModel
{
    private readonly ClipboardStore _store;
    private readonly IClipboardService _clipboard;

    /// <summary>
    /// The list the user sees. Its contents are replaced in place and the collection is never
    /// reassigned, so bindings stay attached.
    /// </summary>
    public ObservableCollection<ClipItem> Filtered { get; } = new();

    [ObservableProperty] private string? _searchText;
    [ObservableProperty] private string? _status;

    public ClipboardManagerViewModel(ClipboardStore store, IClipboardService clipboard)
    {
        _store = store;
        _clipboard = clipboard;
        _store.Items.CollectionChanged += OnItemsChanged;
        RebuildFiltered();
    }

    private void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e) => RebuildFiltered();

    partial void OnSearchTextChanged(string? value) => RebuildFiltered();

    private void RebuildFiltered()
    {
        Filtered.Clear();
        IEnumerable<ClipItem> items = _store.Items;
        // A null, empty or whitespace-only search shows every item. Otherwise the match is a
        // case-insensitive substring test.
        if (!string.IsNullOrWhiteSpace(SearchText))
            items = items.Where(i => i.Text.Contains(SearchText!, StringComparison.OrdinalIgnoreCase));
        // OrderByDescending is a stable sort, so pinned items come first and each group keeps the
        // store's order. For example, [a, b(pinned), c] becomes [b, a, c].
        foreach (var item in items.OrderByDescending(i => i.Pinned))
            Filtered.Add(item);
    }

    [RelayCommand]
    private async Task CopyAsync(ClipItem? item)
    {
        if (item is null) return;
        await _clipboard.SetTextAsync(item.Text);
        Status = "Copied to clipboard.";
    }

    [RelayCommand]
    private void Pin(ClipItem? item)
    {
        if (item is null) return;
        _store.TogglePin(item);
        // Rebuilt here so the pinned-first order reflects the toggle.
        RebuildFiltered();
    }

    [RelayCommand]
    private void Delete(ClipItem? item)
    {
        if (item is null) return;
        _store.Remove(item);
    }

    [RelayCommand]
    private void ClearHistory()
    {
        _store.ClearUnpinned();
        Status = "Cleared all unpinned items.";
    }

    [RelayCommand]
    private async Task PastePlainAsync()
    {
        var text = await _clipboard.GetTextAsync();
        if (string.IsNullOrEmpty(text))
        {
            Status = "Clipboard has no text to clean.";
            return;
        }
        // Writing the text back as plain text replaces any rich formats on the clipboard, so a
        // later paste carries no formatting; the text read here enters the history.
        _store.Add(text);
        await _clipboard.SetTextAsync(text);
        Status = "Clipboard formatting removed — press Ctrl+V to paste clean text.";
    }
}
