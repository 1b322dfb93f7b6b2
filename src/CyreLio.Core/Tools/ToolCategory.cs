namespace CyreLio.Core.Tools;

/// <summary>
/// A section of the tool list; categories are listed by Order.
/// </summary>
public sealed record ToolCategory(string Id, string Name, string Icon, int Order);
