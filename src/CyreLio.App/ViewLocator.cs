using Avalonia.Controls;
using Avalonia.Controls.Templates;
using CyreLio.Core.Tools;

namespace CyreLio.App;

/// <summary>
/// Finds a tool's page by its view model's name: FooViewModel is shown by
/// CyreLio.App.Views.Tools.FooView.
/// </summary>
public sealed class ViewLocator : IDataTemplate
{
    public Control? Build(object? param)
    {
        var name = param!.GetType().Name;
        var viewType = typeof(ViewLocator).Assembly.GetType(
            "CyreLio.App.Views.Tools." + name[..^"ViewModel".Length] + "View");
        return viewType is null
            ? new TextBlock { Text = "No page for " + name }
            : (Control)Activator.CreateInstance(viewType)!;
    }

    public bool Match(object? data) => data is IToolViewModel;
}
