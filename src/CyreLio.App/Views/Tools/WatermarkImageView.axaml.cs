/*
 * Avalonia user control whose constructor loads its layout from the paired markup file.
 */
using Avalonia.Controls;
namespace CyreLio.App.Views.Tools;
public partial class WatermarkImageView : UserControl
{
    public WatermarkImageView()
    {
        InitializeComponent();
    }
}
