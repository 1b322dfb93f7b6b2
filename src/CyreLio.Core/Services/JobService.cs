/*
 * Runs one job at a time and mirrors its state in observable properties: RunAsync sets them,
 * awaits the work with a fresh token source, and resets them in finally, even when the work
 * throws.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace CyreLio.Core.Services;

public sealed partial class JobService : ObservableObject, IJobService
{
    private CancellationTokenSource? _cts;

    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private double _progress;

    [ObservableProperty]
    private string? _currentJob;

    public async Task RunAsync(string name, Func<IProgress<double>, CancellationToken, Task> work)
    {
        ArgumentNullException.ThrowIfNull(work);

        if (IsBusy)
        {
            throw new InvalidOperationException("A job is already running.");
        }

        _cts = new CancellationTokenSource();
        IsBusy = true;
        CurrentJob = name;
        Progress = 0;

        // Clamps each report to 0..1, so 1.5 shows as 1.
        var progress = new Progress<double>(p => Progress = Math.Clamp(p, 0, 1));

        try
        {
            await work(progress, _cts.Token);
        }
        finally
        {
            IsBusy = false;
            CurrentJob = null;
            Progress = 0;
            _cts.Dispose();
            _cts = null;
        }
    }

    public void Cancel()
    {
        // Does nothing when no job is running.
        _cts?.Cancel();
    }
}
