/*
 * Registers the dev tool category and six tools, each as an ITool singleton, so code that resolves
 * every ITool service receives them; it returns the same collection so calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using CyreLio.Core.Tools;
using CyreLio.Tools.DevUtils.Tools;

namespace CyreLio.Tools.DevUtils;

public static class ServiceCollectionExtensions
{
	public static IServiceCollection AddDevUtilsTools(this IServiceCollection services)
	{
		services.AddSingleton(new ToolCategory("dev", "Dev", "🛠", 4));
		services.AddSingleton<ITool, JsonFormatterTool>();
		services.AddSingleton<ITool, Base64Tool>();
		services.AddSingleton<ITool, UrlCodecTool>();
		services.AddSingleton<ITool, HashTool>();
		services.AddSingleton<ITool, RegexTesterTool>();
		services.AddSingleton<ITool, ColorConverterTool>();
		return services;
	}
}
