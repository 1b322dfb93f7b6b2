using CyreLio.Core.Tools;

namespace CyreLio.Core;

/// <summary>
/// Lists the registered categories by Order and each category's tools by Order.
/// </summary>
public sealed class ToolRegistry : IToolRegistry
{
    private readonly IReadOnlyList<ITool> _tools;

    public ToolRegistry(IEnumerable<ToolCategory> categories, IEnumerable<ITool> tools)
    {
        Categories = categories.OrderBy(c => c.Order).ToList();
        _tools = tools.OrderBy(t => t.Order).ToList();
    }

    public IReadOnlyList<ToolCategory> Categories { get; }

    public IReadOnlyList<ITool> GetTools(string categoryId) =>
        _tools.Where(t => t.CategoryId == categoryId).ToList();
}
