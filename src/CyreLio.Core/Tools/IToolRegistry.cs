/*
 * Exposes tool categories and the tools filed under a category id.
 */
namespace CyreLio.Core.Tools;

public interface IToolRegistry
{
    IReadOnlyList<ToolCategory> Categories { get; }

    IReadOnlyList<ITool> GetTools(string categoryId);
}
