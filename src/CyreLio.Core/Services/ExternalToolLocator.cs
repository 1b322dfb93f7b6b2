namespace CyreLio.Core.Services;

/// <summary>
/// Finds a tool on PATH first, then in the app's <c>tools</c> folder.
/// </summary>
public sealed class ExternalToolLocator : IExternalToolLocator
{
    public static string ToolsFolder => Path.Combine(AppContext.BaseDirectory, "tools");

    public string? Locate(string toolName)
    {
        var names = OperatingSystem.IsWindows() && !toolName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
            ? new[] { toolName + ".exe", toolName }
            : new[] { toolName };
        var folders = (Environment.GetEnvironmentVariable("PATH") ?? string.Empty)
            .Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries)
            .Append(ToolsFolder);
        foreach (var folder in folders)
        {
            foreach (var name in names)
            {
                var candidate = Path.Combine(folder, name);
                if (File.Exists(candidate)) return candidate;
            }
        }
        return null;
    }
}
