using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class TrimAudioView : UserControl
{
    public TrimAudioView()
    {
        InitializeComponent();
    }
}
