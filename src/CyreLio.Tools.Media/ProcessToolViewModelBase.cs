/*
 * Base for view models that run an external command-line tool as a background job. The tool is
 * located first. When it is absent and can be installed on Windows, the missing-tool state and a
 * retry delegate are stored, and the download command installs the tool into the tools folder and
 * then invokes that delegate once. A run goes through the job service, treats a non-zero exit code
 * as failure, and reports the outcome through Status. Subclasses call EnsureTool or RunToolAsync
 * and can override OutputDescription.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.Media;

public abstract partial class ProcessToolViewModelBase : ToolViewModelBase
{
    private readonly IExternalToolLocator _locator;
    private readonly IProcessRunner _runner;

    protected ProcessToolViewModelBase(
        IJobService jobs,
        IFilePicker filePicker,
        IExternalToolLocator locator,
        IProcessRunner runner)
        : base(jobs, filePicker)
    {
        _locator = locator;
        _runner = runner;
    }

    [ObservableProperty]
    private string? _inputPath;

    [ObservableProperty]
    private string? _outputPath;

    [ObservableProperty]
    private bool _isToolMissing;

    [ObservableProperty]
    private string? _missingToolName;

    /// <summary>
    /// Work to resume after a successful download. Each missing-tool request overwrites it, so only
    /// the latest is kept, and it is cleared before being invoked.
    /// </summary>
    private Func<Task>? _pendingRun;

    /// <summary>The folder where CyreLio stores the external tools it downloads.</summary>
    private static string ToolsDirectory => Path.Combine(AppContext.BaseDirectory, "tools");

    protected IProcessRunner Runner => _runner;

    /// <summary>
    /// Returns the path of the external tool, or null when it is missing. When it is a tool CyreLio can
    /// install on its own (Windows only), an option to download it is surfaced, and once it is present
    /// the pending download continues automatically.
    /// </summary>
    protected string? EnsureTool(string toolName, Func<Task> retry)
    {
        // Here the caller supplies the retry delegate, so the caller decides what resumes after
        // installation.
        var executable = _locator.Locate(toolName);
        if (executable is null)
        {
            if (OperatingSystem.IsWindows() && DependencyInstaller.IsKnown(toolName))
            {
                IsToolMissing = true;
                MissingToolName = toolName;
                _pendingRun = retry;
                Status = $"{toolName} is not installed. Use the button below to download it automatically, then it will continue.";
            }
            else
            {
                // The .exe suffix is shown only on Windows, where executables carry it.
                var fileName = OperatingSystem.IsWindows() ? $"{toolName}.exe" : toolName;
                Status = $"{toolName} was not found. Install it and add it to PATH, or place '{fileName}' in the app's 'tools' folder.";
            }

            return null;
        }

        IsToolMissing = false;
        return executable;
    }

    protected async Task RunToolAsync(string jobName, string toolName, IReadOnlyList<string> arguments, Action<string, IProgress<double>>? onLine = null)
    {
        var executable = _locator.Locate(toolName);
        if (executable is null)
        {
            if (OperatingSystem.IsWindows() && DependencyInstaller.IsKnown(toolName))
            {
                IsToolMissing = true;
                MissingToolName = toolName;
                // The closure re-enters this method with the same arguments, so after installation
                // the tool is located again before it runs.
                _pendingRun = () => RunToolAsync(jobName, toolName, arguments, onLine);
                Status = $"{toolName} is not installed. Use the button below to download it automatically, then it will continue.";
            }
            else
            {
                var fileName = OperatingSystem.IsWindows() ? $"{toolName}.exe" : toolName;
                Status = $"{toolName} was not found. Install it and add it to PATH, or place '{fileName}' in the app's 'tools' folder.";
            }

            return;
        }

        IsToolMissing = false;

        try
        {
            await Jobs.RunAsync(jobName, async (progress, ct) =>
            {
                // One handler receives the lines from both standard output and standard error,
                // together with the job's progress, so callers can parse progress from either
                // stream.
                var result = await _runner.RunAsync(executable, arguments, line => onLine?.Invoke(line, progress), line => onLine?.Invoke(line, progress), ct);
                if (result.ExitCode != 0)
                {
                    throw new InvalidOperationException(DescribeFailure(result.StandardError, result.StandardOutput));
                }

                // Sets progress to complete even when no output line reported it.
                progress.Report(1);
            });

            Status = $"Done. Saved to {OutputDescription}";
        }
        catch (OperationCanceledException)
        {
            // Cancellation of the job is reported on its own rather than as an error.
            Status = "Cancelled.";
        }
        catch (Exception ex)
        {
            Status = $"Error: {ex.Message}";
        }
    }

    [RelayCommand]
    private async Task DownloadMissingToolAsync()
    {
        // The name is copied because MissingToolName is cleared before the status message uses it.
        var tool = MissingToolName;
        if (string.IsNullOrEmpty(tool))
        {
            return;
        }

        try
        {
            await Jobs.RunAsync($"Downloading {tool}", async (progress, ct) =>
            {
                await DependencyInstaller.InstallAsync(tool, ToolsDirectory, progress, ct);
            });

            IsToolMissing = false;
            MissingToolName = null;
            Status = $"{tool} installed. Continuing...";

            var pending = _pendingRun;
            if (pending is not null)
            {
                // Cleared before awaiting, because if the resumed run finds a tool missing again
                // it stores a new pending run, and clearing afterwards would discard it.
                _pendingRun = null;
                await pending();
            }
        }
        catch (OperationCanceledException)
        {
            Status = "Download cancelled.";
        }
        catch (Exception ex)
        {
            Status = $"Could not install {tool}: {ex.Message}";
        }
    }

    /// <summary>
    /// Subclasses override this to change what the completion message names as the saved result.
    /// </summary>
    protected virtual string? OutputDescription => OutputPath;

    /// <summary>
    /// Builds a human-readable explanation of a failed external process from its standard error, or from
    /// its standard output when standard error is empty, keeping at most the last 400 characters.
    /// </summary>
    private static string DescribeFailure(string stderr, string stdout)
    {
        var detail = string.IsNullOrWhiteSpace(stderr) ? stdout : stderr;
        detail = detail.Trim();

        if (detail.Length > 400)
        {
            // For example, a 1,000-character detail keeps its final 400 characters, which gives a
            // 403-character string that starts with "...".
            detail = "..." + detail[^400..];
        }

        // When both streams are empty or whitespace, the generic message is used.
        return string.IsNullOrWhiteSpace(detail) ? "The tool exited with a non-zero status." : detail;
    }
}
