using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using CyreLio.App.ViewModels;
using CyreLio.App.Views;
using CyreLio.Core;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;
using CyreLio.Tools.DevUtils;
using CyreLio.Tools.Documents;
using CyreLio.Tools.Image;
using CyreLio.Tools.Media;
using CyreLio.Tools.Productivity;
using Microsoft.Extensions.DependencyInjection;

namespace CyreLio.App;

public partial class App : Application
{
    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    /// <summary>
    /// Builds the container from the modules' own registrations; <paramref name="window"/> gives
    /// the dialogs and clipboard their owner.
    /// </summary>
    public static ServiceProvider BuildServices(Func<TopLevel?> window)
    {
        var services = new ServiceCollection();
        services.AddSingleton<JobService>();
        services.AddSingleton<IJobService>(sp => sp.GetRequiredService<JobService>());
        services.AddSingleton<IProcessRunner, ProcessRunner>();
        services.AddSingleton<IExternalToolLocator, ExternalToolLocator>();
        services.AddSingleton<IFilePicker>(new AvaloniaFilePicker(window));
        services.AddSingleton<IClipboardService>(new AvaloniaClipboardService(window));
        services.AddSingleton<IToolRegistry, ToolRegistry>();
        services.AddImageTools();
        services.AddMediaTools();
        services.AddDocumentTools();
        services.AddProductivityTools();
        services.AddDevUtilsTools();
        return services.BuildServiceProvider();
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var services = BuildServices(() => desktop.MainWindow);
            desktop.MainWindow = new MainWindow
            {
                DataContext = new MainWindowViewModel(
                    services.GetRequiredService<IToolRegistry>(),
                    services.GetRequiredService<JobService>()),
            };
        }
        base.OnFrameworkInitializationCompleted();
    }
}
