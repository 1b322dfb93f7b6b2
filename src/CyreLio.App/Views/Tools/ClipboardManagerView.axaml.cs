/*
 * Avalonia user control whose constructor only loads its generated markup-defined layout.
 */
using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class ClipboardManagerView : UserControl
{
    public ClipboardManagerView()
    {
        InitializeComponent();
    }
}
