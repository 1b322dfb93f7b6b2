/*
 * Declares running an external program with optional stdout and stderr callbacks, returning its
 * exit code and both output streams as text.
 */
namespace CyreLio.Core.Services;

public interface IProcessRunner
{
    Task<ProcessResult> RunAsync(
        string fileName,
        IReadOnlyList<string> arguments,
        Action<string>? onStdout = null,
        Action<string>? onStderr = null,
        CancellationToken ct = default);
}

public sealed record ProcessResult(int ExitCode, string StandardOutput, string StandardError);
