using Avalonia.Controls;
using Avalonia.Interactivity;

namespace CyreLio.App.Views;

public partial class MainWindow : Window
{
    public MainWindow() => InitializeComponent();

    private void OnAbout(object? sender, RoutedEventArgs e) => new AboutWindow().ShowDialog(this);
}
