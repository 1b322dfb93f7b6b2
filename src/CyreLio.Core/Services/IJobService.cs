/*
 * Declares a job runner that hands work a progress sink and cancellation token.
 */
namespace CyreLio.Core.Services;

public interface IJobService
{
    bool IsBusy { get; }

    Task RunAsync(string name, Func<IProgress<double>, CancellationToken, Task> work);

    void Cancel();
}
