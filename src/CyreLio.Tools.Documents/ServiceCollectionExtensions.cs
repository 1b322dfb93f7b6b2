/*
 * Registers the Documents category and the four document tools as singletons, each tool under
 * ITool so all of them resolve together as a collection, and returns the same collection for
 * chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using CyreLio.Core.Tools;
using CyreLio.Tools.Documents.Tools;

namespace CyreLio.Tools.Documents;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddDocumentTools(this IServiceCollection services)
    {
        services.AddSingleton(new ToolCategory("docs", "Documents", "📄", Order: 5));
        services.AddSingleton<ITool, MergePdfTool>();
        services.AddSingleton<ITool, SplitPdfTool>();
        services.AddSingleton<ITool, ImagesToPdfTool>();
        services.AddSingleton<ITool, OcrTool>();
        return services;
    }
}
