/*
 * Registers the productivity tool set in the dependency injection container, all as singletons,
 * and returns the same collection so registrations can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using CyreLio.Core.Tools;
using CyreLio.Tools.Productivity.Services;
using CyreLio.Tools.Productivity.Tools;

namespace CyreLio.Tools.Productivity;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddProductivityTools(this IServiceCollection services)
    {
        // Every consumer that asks for ClipboardStore gets this one shared instance.
        services.AddSingleton<ClipboardStore>();
        services.AddSingleton<ToolCategory>(new ToolCategory("productivity", "Productivity", "🧰", 6));
        services.AddSingleton<ITool, ClipboardManagerTool>();
        services.AddSingleton<ITool, PrivacyWipeTool>();
        services.AddSingleton<ITool, ShareTool>();
        return services;
    }
}
