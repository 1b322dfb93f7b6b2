using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

/// <summary>
/// Code-behind for the Extract Audio tool view.
/// </summary>
public partial class ExtractAudioView : UserControl
{
    public ExtractAudioView()
    {
        // Loads the paired markup; without this call the view shows nothing.
        InitializeComponent();
    }
}
