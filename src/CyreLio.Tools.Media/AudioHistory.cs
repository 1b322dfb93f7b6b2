/*
 * Keeps the list of played songs as an observable collection with the newest at index 0, and
 * mirrors it to a JSON file of title and address pairs. The constructor loads the file by
 * appending, so the stored order is kept. Add puts a song at the top and Remove drops it from both
 * history and queue, and each rewrites the whole file. Track subscribes to each listed entry, so a
 * rename also rewrites the file. The queue is never saved.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.Json;

namespace CyreLio.Tools.Media;

/// <summary>
/// Played songs, newest first, kept in a JSON file under LocalAppData/CyreLio; the queue lives
/// only for the session.
/// </summary>
public sealed class AudioHistory : IAudioHistory
{
    private readonly string _file;

    /// <summary>
    /// The default file is audio-history.json in a CyreLio folder under the user's local
    /// application data.
    /// </summary>
    public AudioHistory() : this(Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyreLio", "audio-history.json")) { }

    public AudioHistory(string file)
    {
        _file = file;
        if (File.Exists(_file))
        {
            try
            {
                // Appending at Entries.Count keeps the file's first item at the top. A file
                // holding JSON null loads nothing. Malformed JSON is caught before any entry is
                // added, so the history starts empty and the next Save replaces the file.
                foreach (var e in JsonSerializer.Deserialize<List<Saved>>(File.ReadAllText(_file)) ?? [])
                    Track(new AudioHistoryEntry { Title = e.Title, Url = e.Url }, Entries.Count);
            }
            catch (JsonException) { }
        }
    }

    public ObservableCollection<AudioHistoryEntry> Entries { get; } = new();

    public ObservableCollection<AudioHistoryEntry> Queue { get; } = new();

    /// <summary>A song already listed under the same address moves to the top instead.</summary>
    public void Add(AudioHistoryEntry entry)
    {
        // Songs match by Url alone. The existing object is the one moved to the top, so its title
        // survives and Add does not list the same address twice.
        var existing = Entries.FirstOrDefault(e => e.Url == entry.Url);
        if (existing is not null) Entries.Remove(existing);
        Track(existing ?? entry, 0);
        Save();
    }

    public void Remove(AudioHistoryEntry entry)
    {
        Entries.Remove(entry);
        Queue.Remove(entry);
        Save();
    }

    private void Track(AudioHistoryEntry entry, int index)
    {
        Entries.Insert(index, entry);
        // Removing the handler first stops a re-added entry from carrying two handlers and saving
        // twice per rename.
        entry.PropertyChanged -= OnEntryChanged;
        entry.PropertyChanged += OnEntryChanged;
    }

    private void OnEntryChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only Title changes reach the file; toggling IsEditing does not write anything.
        if (e.PropertyName == nameof(AudioHistoryEntry.Title)) Save();
    }

    private void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_file)!);
        File.WriteAllText(_file, JsonSerializer.Serialize(Entries.Select(e => new Saved(e.Title, e.Url))));
    }

    private sealed record Saved(string Title, string Url);
}
