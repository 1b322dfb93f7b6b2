/*
 * Avalonia code-behind for a user control whose constructor only builds its XAML-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace CyreLio.App.Views.Tools;

public partial class ImagesToPdfView : UserControl
{
    public ImagesToPdfView()
    {
        InitializeComponent();
    }
}
