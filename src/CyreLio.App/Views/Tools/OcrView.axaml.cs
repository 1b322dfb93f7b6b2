using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class OcrView : UserControl
{
    public OcrView()
    {
        InitializeComponent();
    }
}
