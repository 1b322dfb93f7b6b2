using CommunityToolkit.Mvvm.ComponentModel;

namespace CyreLio.Tools.Media;

/// <summary>
/// One played song: the address it was fetched from and a title the user may rename.
/// </summary>
public sealed partial class AudioHistoryEntry : ObservableObject
{
    [ObservableProperty] private string _title = "Untitled";
    [ObservableProperty] private bool _isEditing;
    [ObservableProperty] private string _url = string.Empty;
}
