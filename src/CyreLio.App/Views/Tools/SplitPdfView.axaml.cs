/*
 * Code-behind for an Avalonia user control whose layout comes from its paired XAML markup.
 */
using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class SplitPdfView : UserControl
{
    /// <summary>
    /// InitializeComponent loads that markup; without it the control has no child content.
    /// </summary>
    public SplitPdfView() => InitializeComponent();
}
