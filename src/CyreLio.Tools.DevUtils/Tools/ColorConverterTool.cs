/*
 * Describes the HEX to RGB/HSL color converter as an ITool in the "dev" category with order value
 * 6, and builds a new ColorConverterViewModel on each CreateViewModel call.
 */
using CyreLio.Core.Tools;
using CyreLio.Tools.DevUtils.ViewModels;

namespace CyreLio.Tools.DevUtils.Tools;

internal sealed class ColorConverterTool : ITool
{
	public string Id { get; } = "dev.color";
	public string CategoryId { get; } = "dev";
	public string Title { get; } = "Color";
	public string Description { get; } = "Convert HEX to RGB and HSL.";
	public int Order { get; } = 6;

	public IToolViewModel CreateViewModel() => new ColorConverterViewModel();
}
