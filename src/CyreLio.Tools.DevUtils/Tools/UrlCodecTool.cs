/*
 * Describes the URL encode/decode utility as an ITool in the "dev" category with order value 3,
 * and builds a new UrlCodecViewModel on each CreateViewModel call.
 */
using CyreLio.Core.Tools;
using CyreLio.Tools.DevUtils.ViewModels;

namespace CyreLio.Tools.DevUtils.Tools;

internal sealed class UrlCodecTool : ITool
{
	public string Id { get; } = "dev.url";
	public string CategoryId { get; } = "dev";
	public string Title { get; } = "URL encode";
	public string Description { get; } = "URL-encode and decode text.";
	public int Order { get; } = 3;

	public IToolViewModel CreateViewModel() => new UrlCodecViewModel();
}
