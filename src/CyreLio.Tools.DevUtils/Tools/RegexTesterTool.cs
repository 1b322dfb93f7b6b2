/*
 * Describes the regular-expression tester as an ITool in the "dev" category with order value 5,
 * and builds a new RegexTesterViewModel on each CreateViewModel call.
 */
using CyreLio.Core.Tools;
using CyreLio.Tools.DevUtils.ViewModels;

namespace CyreLio.Tools.DevUtils.Tools;

internal sealed class RegexTesterTool : ITool
{
	public string Id { get; } = "dev.regex";
	public string CategoryId { get; } = "dev";
	public string Title { get; } = "Regex";
	public string Description { get; } = "Test regular expressions against text.";
	public int Order { get; } = 5;

	public IToolViewModel CreateViewModel() => new RegexTesterViewModel();
}
