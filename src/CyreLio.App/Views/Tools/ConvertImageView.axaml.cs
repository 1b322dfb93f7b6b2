/*
 * Avalonia user control whose content is defined in its paired markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace CyreLio.App.Views.Tools;

public partial class ConvertImageView : UserControl
{
    public ConvertImageView()
    {
        // Builds the markup's controls; they are unavailable before this call.
        InitializeComponent();
    }
}
