using CommunityToolkit.Mvvm.ComponentModel;
using CyreLio.Core.Services;

namespace CyreLio.Core.Tools;

/// <summary>
/// Base of the tool view models that run work through the job service and pick files.
/// </summary>
public abstract partial class ToolViewModelBase : ObservableObject, IToolViewModel
{
    [ObservableProperty] private string? _status;

    protected ToolViewModelBase(IJobService jobs, IFilePicker filePicker)
    {
        Jobs = jobs;
        FilePicker = filePicker;
    }

    protected IJobService Jobs { get; }

    protected IFilePicker FilePicker { get; }
}
