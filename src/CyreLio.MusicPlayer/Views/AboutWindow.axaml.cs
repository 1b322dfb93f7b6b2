using Avalonia.Controls;
using Avalonia.Interactivity;

namespace CyreLio.MusicPlayer.Views;

public partial class AboutWindow : Window
{
    private const string Email = "hello@studio.example";

    public AboutWindow()
    {
        InitializeComponent();

        var version = GetType().Assembly.GetName().Version?.ToString(3) ?? "1.0.0";
        VersionText.Text = "Version " + version;
        CopyrightText.Text = $"© {DateTime.Now.Year} Lorvetro · Enable aXcess to Everyone";
    }

    private void OnEmailClick(object? sender, RoutedEventArgs e) => OpenLink("mailto:" + Email);
    private void OnPhone1Click(object? sender, RoutedEventArgs e) => OpenLink("tel:+15550100");
    private void OnPhone2Click(object? sender, RoutedEventArgs e) => OpenLink("tel:+15550101");
    private void OnWebsiteClick(object? sender, RoutedEventArgs e) => OpenLink("https://tools.example/");
    private void OnCloseClick(object? sender, RoutedEventArgs e) => Close();

    private static void OpenLink(string uri)
    {
        // Shell execute lets the OS choose the app for the link's scheme; any failure is
        // swallowed.
        try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri) { UseShellExecute = true }); }
        catch { /* best-effort */ }
    }
}
