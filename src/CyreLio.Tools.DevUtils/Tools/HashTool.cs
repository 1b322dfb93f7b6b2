/*
 * Describes the MD5/SHA hash generator as an ITool in the "dev" category with order value 4, and
 * builds a new HashViewModel on each CreateViewModel call.
 */
using CyreLio.Core.Tools;
using CyreLio.Tools.DevUtils.ViewModels;

namespace CyreLio.Tools.DevUtils.Tools;

internal sealed class HashTool : ITool
{
	public string Id { get; } = "dev.hash";
	public string CategoryId { get; } = "dev";
	public string Title { get; } = "Hash";
	public string Description { get; } = "Generate MD5 / SHA hashes.";
	public int Order { get; } = 4;

	public IToolViewModel CreateViewModel() => new HashViewModel();
}
