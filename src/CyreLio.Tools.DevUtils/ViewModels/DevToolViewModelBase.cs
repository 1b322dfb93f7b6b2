using CommunityToolkit.Mvvm.ComponentModel;
using CyreLio.Core.Tools;

namespace CyreLio.Tools.DevUtils.ViewModels;

/// <summary>
/// Base of the dev view models: they need no job service or file picker, only a status line.
/// </summary>
public abstract partial class DevToolViewModelBase : ObservableObject, IToolViewModel
{
	[ObservableProperty]
	public partial string Status { get; set; }
}
