/*
 * Keeps a clipboard history as an observable list of entries, newest first, and mirrors it to a
 * per-user file. The constructor loads that file once, so Items is already filled when the store
 * is handed out. Each public change method edits Items and then calls Save. Save serializes every
 * entry to JSON and, on Windows, encrypts it with DPAPI before overwriting the file. Read and
 * write errors are swallowed, so an unreadable file just leaves the history empty.
 */
using System.Collections.ObjectModel;
using System.Text.Json;

namespace CyreLio.Tools.Productivity.Services;

public sealed partial class ClipItem : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
{
    public required string Text { get; init; }
    public DateTime TimestampUtc { get; init; } = DateTime.UtcNow;
    [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty] private bool _pinned;
    /// <summary>
    /// A 200-character text shows its first 160 characters plus "…"; a text of 160 characters or
    /// fewer shows unchanged.
    /// </summary>
    public string Preview => Text.Length <= 160 ? Text : Text[..160] + "…";
    /// <summary>
    /// Converts to local time and uses the current culture's short date and time pattern.
    /// </summary>
    public string When => TimestampUtc.ToLocalTime().ToString("g");
}

/// <summary>
/// Clipboard history. Entries are kept in memory and in a local file that is encrypted
/// per user on Windows.
/// </summary>
public sealed class ClipboardStore
{
    /// <summary>
    /// Caps only unpinned entries; pinned entries neither count toward it nor get trimmed.
    /// </summary>
    private const int MaxUnpinned = 100;
    private readonly string _file = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyreLio", "clipboard.dat");

    public ObservableCollection<ClipItem> Items { get; } = new();

    public ClipboardStore() => Load();

    public void Add(string text)
    {
        if (string.IsNullOrEmpty(text)) return;
        // String == is an exact ordinal match, so texts differing only in case are separate
        // entries.
        var existing = Items.FirstOrDefault(i => i.Text == text);
        if (existing is not null)
        {
            // A repeated unpinned text moves to the top instead of duplicating, while a pinned one
            // keeps its place; its timestamp stays the first-seen value because TimestampUtc is
            // init-only.
            if (!existing.Pinned) { Items.Remove(existing); Items.Insert(0, existing); }
            Save();
            return;
        }
        Items.Insert(0, new ClipItem { Text = text });
        // With 100 unpinned entries already stored, the new one makes 101, and the oldest unpinned
        // entry in list order is dropped.
        Trim();
        Save();
    }

    public void TogglePin(ClipItem item) { item.Pinned = !item.Pinned; Save(); }

    public void Remove(ClipItem item) { Items.Remove(item); Save(); }

    public void ClearUnpinned()
    {
        foreach (var i in Items.Where(i => !i.Pinned).ToList())
            Items.Remove(i);
        Save();
    }

    private void Trim()
    {
        // ToList takes a snapshot first, because removing from the collection while enumerating it
        // would throw.
        foreach (var extra in Items.Where(i => !i.Pinned).Skip(MaxUnpinned).ToList())
            Items.Remove(extra);
    }

    private void Save()
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file)!);
            var records = Items.Select(i => new Record(i.Text, i.TimestampUtc, i.Pinned)).ToList();
            var json = JsonSerializer.SerializeToUtf8Bytes(records);
            // The whole list is rewritten on every change, not appended.
            File.WriteAllBytes(_file, Protect(json));
        }
        catch { } // best-effort
    }

    private void Load()
    {
        try
        {
            if (!File.Exists(_file)) return;
            var bytes = Unprotect(File.ReadAllBytes(_file));
            var records = JsonSerializer.Deserialize<List<Record>>(bytes);
            // A file holding the JSON literal null deserializes to null and loads nothing.
            if (records is null) return;
            foreach (var r in records)
                Items.Add(new ClipItem { Text = r.Text, TimestampUtc = r.TimestampUtc, Pinned = r.Pinned });
        }
        catch { } // best-effort
    }

    /// <summary>Encrypts with the Windows DPAPI (per-user) on Windows; otherwise stores as-is.</summary>
    private static byte[] Protect(byte[] data)
        => OperatingSystem.IsWindows()
            ? System.Security.Cryptography.ProtectedData.Protect(data, null, System.Security.Cryptography.DataProtectionScope.CurrentUser)
            : data;

    /// <summary>
    /// On Windows, a file written under another user account fails to decrypt here, and Load's
    /// catch leaves the list empty.
    /// </summary>
    private static byte[] Unprotect(byte[] data)
        => OperatingSystem.IsWindows()
            ? System.Security.Cryptography.ProtectedData.Unprotect(data, null, System.Security.Cryptography.DataProtectionScope.CurrentUser)
            : data;

    /// <summary>
    /// On-disk shape of an entry, kept apart from the observable ClipItem so only text, time and
    /// pin state are stored.
    /// </summary>
    private sealed record Record(string Text, DateTime TimestampUtc, bool Pinned);
}
