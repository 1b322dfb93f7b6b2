using Avalonia;
using Avalonia.Headless;
using CyreLio.Core.Tools;
using Microsoft.Extensions.DependencyInjection;
using SkiaSharp;

[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(CyreLio.Tests.Harness))]

namespace CyreLio.Tests;

/// <summary>Builds the container as the tools app does and opens a tool's view model by its id.</summary>
public static class Harness
{
    /// <summary>
    /// Keeps the clipboard history and player history of the tests out of the user's own folder,
    /// and plays through VLC's dummy audio output where the machine has no sound device.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void UseTempDataFolder()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "cyrelio-tests", "data"));
        Environment.SetEnvironmentVariable("CYRELIO_AUDIO_OUTPUT", Environment.GetEnvironmentVariable("CYRELIO_AUDIO_OUTPUT") ?? "adummy");
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<CyreLio.App.App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    public static IToolRegistry Registry() =>
        CyreLio.App.App.BuildServices(() => null).GetRequiredService<IToolRegistry>();

    public static T Open<T>(string toolId) where T : IToolViewModel
    {
        var registry = Registry();
        return (T)registry.Categories.SelectMany(c => registry.GetTools(c.Id)).Single(t => t.Id == toolId).CreateViewModel();
    }

    public static string TempDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), "cyrelio-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Writes an image whose left half is red and right half blue.</summary>
    public static string MakeImage(string path, int width, int height, SKEncodedImageFormat format = SKEncodedImageFormat.Png)
    {
        using var bitmap = new SKBitmap(width, height);
        using (var canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(SKColors.Blue);
            canvas.DrawRect(0, 0, width / 2f, height, new SKPaint { Color = SKColors.Red });
        }
        using var data = SKImage.FromBitmap(bitmap).Encode(format, 95);
        File.WriteAllBytes(path, data.ToArray());
        return path;
    }
}
