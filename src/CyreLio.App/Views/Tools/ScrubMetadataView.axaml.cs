using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class ScrubMetadataView : UserControl
{
    public ScrubMetadataView()
    {
        InitializeComponent();
    }
}
