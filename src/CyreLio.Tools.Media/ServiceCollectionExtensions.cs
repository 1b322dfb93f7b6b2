/*
 * Registers the video and audio tool categories, each media tool as an ITool singleton, and one
 * shared IAudioHistory, so resolving IEnumerable<ITool> yields every tool listed here.
 */
using Microsoft.Extensions.DependencyInjection;
using CyreLio.Core.Tools;
using CyreLio.Tools.Media.Tools;

namespace CyreLio.Tools.Media;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddMediaTools(this IServiceCollection services)
    {
        services.AddSingleton(new ToolCategory("video", "Video", "🎬", 2));
        services.AddSingleton(new ToolCategory("audio", "Audio", "🎵", 3));

        services.AddSingleton<ITool, ConvertVideoTool>();
        services.AddSingleton<ITool, ExtractAudioTool>();
        services.AddSingleton<ITool, DownloadVideoTool>();
        services.AddSingleton<ITool, TrimAudioTool>();
        services.AddSingleton<ITool, ConvertAudioTool>();
        services.AddSingleton<ITool, AudioDownloadTool>();
        // A single history instance is shared by every consumer that resolves IAudioHistory.
        services.AddSingleton<IAudioHistory, AudioHistory>();
        services.AddSingleton<ITool, AudioPlayerTool>();

        return services;
    }
}
