using Avalonia.Controls;

namespace CyreLio.App.Views.Tools;

public partial class CropImageView : UserControl
{
    public CropImageView()
    {
        InitializeComponent();
    }
}
