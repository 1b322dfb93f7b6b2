using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using System.Diagnostics;

namespace CyreLio.App.Views;

/// Static About window for CyreLio: version, Lorvetro contact details, website,
/// and founder credits. All links open in the system's default handler.
public partial class AboutWindow : Window
{
    private const string Email = "founder@mail.example";

    public AboutWindow()
    {
        InitializeComponent();

        var version = GetType().Assembly.GetName().Version?.ToString(3) ?? "1.0.0";
        VersionText.Text = "Version " + version;
        // Year is read once, when the window is built, from local time.
        CopyrightText.Text = $"© {DateTime.Now.Year} Lorvetro · Enable aXcess to Everyone";
    }

    /// <summary>
    /// Each button passes a fixed URI; only the scheme decides which handler opens it.
    /// </summary>
    private void OnEmailClick(object? sender, RoutedEventArgs e) => OpenLink("mailto:" + Email);
    private void OnPhone1Click(object? sender, RoutedEventArgs e) => OpenLink("tel:+15550100001");
    private void OnPhone2Click(object? sender, RoutedEventArgs e) => OpenLink("tel:+15550100002");
    private void OnWebsiteClick(object? sender, RoutedEventArgs e) => OpenLink("https://tools.example/");
    private void OnCloseClick(object? sender, RoutedEventArgs e) => Close();

    private static void OpenLink(string uri)
    {
        // Errors from Process.Start never reach the click handlers, so a failed link leaves the
        // dialog open.
        try
        {
            // UseShellExecute so the OS hands the URI to the default handler
            // (browser for https, mail client for mailto, dialer for tel).
            Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
        }
        catch { /* no handler available on this platform — silently ignore */ }
    }
}
