using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class PrivacyWipeView : UserControl
{
    public PrivacyWipeView()
    {
        InitializeComponent();
    }
}
