/*
 * Describes the Base64 encode/decode utility as an ITool in the "dev" category with order value 2,
 * and builds a new Base64ViewModel on each CreateViewModel call.
 */
using CyreLio.Core.Tools;
using CyreLio.Tools.DevUtils.ViewModels;

namespace CyreLio.Tools.DevUtils.Tools;

internal sealed class Base64Tool : ITool
{
	public string Id { get; } = "dev.base64";
	public string CategoryId { get; } = "dev";
	public string Title { get; } = "Base64";
	public string Description { get; } = "Encode and decode Base64 text.";
	public int Order { get; } = 2;

	public IToolViewModel CreateViewModel() => new Base64ViewModel();
}
