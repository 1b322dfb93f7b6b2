/*
 * Avalonia user control; its constructor only loads the paired markup.
 */
using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class ColorConverterView : UserControl
{
    public ColorConverterView()
    {
        // Builds the control's visual content from that markup.
        InitializeComponent();
    }
}
