/*
 * Handles header and footer clicks: flips the application-wide theme and relabels the button,
 * hides the window, or opens the about dialog modally over it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Styling;

namespace CyreLio.MusicPlayer.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }

    private void OnToggleTheme(object? sender, RoutedEventArgs e)
    {
        var app = Application.Current;
        if (app is null) return;

        // Uses the actual variant rather than the requested one, so a theme inherited from the
        // system still flips.
        var isDark = app.ActualThemeVariant == ThemeVariant.Dark;
        app.RequestedThemeVariant = isDark ? ThemeVariant.Light : ThemeVariant.Dark;
        ThemeLabel.Text = isDark ? "Light" : "Dark";
    }

    private void OnMinimizeToTray(object? sender, RoutedEventArgs e) => Hide();

    private void OnShowAbout(object? sender, RoutedEventArgs e) => new AboutWindow().ShowDialog(this);
}
