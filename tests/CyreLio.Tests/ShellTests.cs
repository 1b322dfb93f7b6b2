/*
 * Checks the registry's categories and tool order, then shows the main window under the headless
 * platform and opens every tool page and the About window. Pages are matched to view models by
 * name, so a view model named XViewModel needs a view named XView.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CyreLio.App.ViewModels;
using CyreLio.App.Views;
using CyreLio.Core.Services;

namespace CyreLio.Tests;

public class ShellTests
{
    [Fact]
    public void Registry_lists_the_six_categories_with_their_tools_in_order()
    {
        var registry = Harness.Registry();
        var listing = registry.Categories.Select(c => c.Id + ": " + string.Join(", ", registry.GetTools(c.Id).Select(t => t.Id)));
        // Adding, removing or moving a tool in the registry changes this expected listing.
        Assert.Equal(new[]
        {
            "image: image.resize, image.crop, image.convert, image.compress, image.rotate, image.watermark, image.scrub",
            "video: video.convert, video.extractaudio, video.download",
            "audio: audio.trim, audio.convert, audio.download, audio.player",
            "dev: dev.json, dev.base64, dev.url, dev.hash, dev.regex, dev.color",
            "docs: docs.merge, docs.split, docs.img2pdf, docs.ocr",
            "productivity: productivity.clipboard, productivity.privacywipe, productivity.share",
        }, listing);
    }

    [AvaloniaFact]
    public void Every_tool_opens_its_own_page_in_the_main_window_and_About_opens()
    {
        var registry = Harness.Registry();
        var vm = new MainWindowViewModel(registry, new JobService());
        var window = new MainWindow { DataContext = vm };
        window.Show();
        foreach (var category in registry.Categories)
        {
            vm.SelectedCategory = category;
            foreach (var tool in vm.Tools)
            {
                vm.SelectedTool = tool;
                // Running queued UI jobs lets the content area build the page for the newly
                // selected tool before the visual tree is searched.
                Dispatcher.UIThread.RunJobs();
                var page = window.GetVisualDescendants().OfType<UserControl>().First(u => u.DataContext == vm.CurrentPage);
                // The view found through its DataContext must carry its view model's name without
                // the Model suffix.
                Assert.Equal(vm.CurrentPage!.GetType().Name, page.GetType().Name + "Model");
            }
        }

        var about = window.GetVisualDescendants().OfType<Button>().Single(b => Equals(b.Content, "About"));
        // Raising Click directly runs the button's handler without pointer input, after which the
        // main window must own exactly one About window.
        about.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
        Assert.Single(window.OwnedWindows.OfType<AboutWindow>());
    }
}
