using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class ConvertVideoView : UserControl
{
    public ConvertVideoView()
    {
        InitializeComponent();
    }
}
