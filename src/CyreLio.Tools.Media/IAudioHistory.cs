/*
 * Declares a played-audio history and a separate queue as observable collections, which bound
 * views can watch for changes.
 */
using System.Collections.ObjectModel;

namespace CyreLio.Tools.Media
{
    /// <summary>
    /// Audio playback history and queue.
    /// </summary>
    public interface IAudioHistory
    {
        ObservableCollection<AudioHistoryEntry> Entries { get; }
        ObservableCollection<AudioHistoryEntry> Queue { get; }

        void Add(AudioHistoryEntry entry);
        void Remove(AudioHistoryEntry entry);
    }
}
