using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class RegexTesterView : UserControl
{
    public RegexTesterView()
    {
        InitializeComponent();
    }
}
