/*
 * Code-behind that only builds this user control from its markup.
 */
namespace CyreLio.App.Views.Tools;

using Avalonia.Controls;
using Avalonia.Markup.Xaml;

public partial class UrlCodecView : UserControl
{
    public UrlCodecView()
    {
        // Loads the paired XAML, so named controls exist only after this call.
        InitializeComponent();
    }
}
