/*
 * Avalonia user control whose constructor loads the layout declared in its XAML markup.
 */
using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class ConvertAudioView : UserControl
{
    public ConvertAudioView() => InitializeComponent();
}
