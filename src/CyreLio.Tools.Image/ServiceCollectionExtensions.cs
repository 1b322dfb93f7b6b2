/*
 * Registers the "image" category and the seven image tools as singleton ITool services, so
 * resolving all ITool registrations yields one shared instance of each tool.
 */
using Microsoft.Extensions.DependencyInjection;
using CyreLio.Core.Tools;
using CyreLio.Tools.Image.Tools;

namespace CyreLio.Tools.Image;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddImageTools(this IServiceCollection services)
    {
        services.AddSingleton(new ToolCategory("image", "Image", "🖼", 1));
        services.AddSingleton<ITool, ResizeImageTool>();
        services.AddSingleton<ITool, CropImageTool>();
        services.AddSingleton<ITool, ConvertImageTool>();
        services.AddSingleton<ITool, CompressImageTool>();
        services.AddSingleton<ITool, RotateFlipImageTool>();
        services.AddSingleton<ITool, WatermarkImageTool>();
        services.AddSingleton<ITool, ScrubMetadataImageTool>();
        return services;
    }
}
