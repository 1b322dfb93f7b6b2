namespace CyreLio.Core.Services;

/// <summary>
/// Locates external command-line tools.
/// </summary>
public interface IExternalToolLocator
{
    /// <summary>Returns the absolute path of <paramref name="toolName"/> if resolvable, else null.</summary>
    string? Locate(string toolName);
}
