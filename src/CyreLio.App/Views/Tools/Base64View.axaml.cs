/*
 * Only loads the markup; all behavior comes through bindings to Base64ViewModel.
 */
using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class Base64View : UserControl
{
    public Base64View()
    {
        InitializeComponent();
    }
}
