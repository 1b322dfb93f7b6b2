/*
 * Avalonia user control whose constructor only loads its paired markup layout.
 */
using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class ResizeImageView : UserControl
{
    public ResizeImageView()
    {
        InitializeComponent();
    }
}
