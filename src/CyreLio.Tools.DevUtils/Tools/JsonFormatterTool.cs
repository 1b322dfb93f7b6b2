/*
 * Describes the JSON format/validate/minify utility as an ITool in the "dev" category with order
 * value 1, and builds a new JsonFormatterViewModel on each CreateViewModel call.
 */
using CyreLio.Core.Tools;
using CyreLio.Tools.DevUtils.ViewModels;

namespace CyreLio.Tools.DevUtils.Tools;

internal sealed class JsonFormatterTool : ITool
{
	public string Id { get; } = "dev.json";
	public string CategoryId { get; } = "dev";
	public string Title { get; } = "JSON";
	public string Description { get; } = "Format, validate and minify JSON.";
	public int Order { get; } = 1;

	public IToolViewModel CreateViewModel() => new JsonFormatterViewModel();
}
