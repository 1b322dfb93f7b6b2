/*
 * Avalonia user control whose code-behind only loads its markup-defined layout.
 */
using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class RotateFlipImageView : UserControl
{
    public RotateFlipImageView() => InitializeComponent();
}
