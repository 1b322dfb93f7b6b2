/*
 * Avalonia user control whose constructor only loads its XAML layout.
 */
namespace CyreLio.App.Views.Tools
{
    using Avalonia.Controls;

    public partial class AudioDownloadView : UserControl
    {
        public AudioDownloadView()
        {
            InitializeComponent();
        }
    }
}
