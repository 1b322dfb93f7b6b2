using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class DownloadVideoView : UserControl
{
    public DownloadVideoView()
    {
        InitializeComponent();
    }
}
