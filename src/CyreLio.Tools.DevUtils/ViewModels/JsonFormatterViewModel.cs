/*
 * Parses the input as JSON and writes it back indented or on one line; Format and Minify differ
 * only in the flag they pass to Write.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace CyreLio.Tools.DevUtils.ViewModels;

public sealed partial class JsonFormatterViewModel : DevToolViewModelBase
{
	[ObservableProperty]
	public partial string Input { get; set; }

	[ObservableProperty]
	public partial string Output { get; set; }

	[RelayCommand]
	private void Format() => Write(true);

	[RelayCommand]
	private void Minify() => Write(false);

	private void Write(bool indented)
	{
		// Empty or malformed input lands in the catch, which leaves Output unchanged.
		try
		{
			using JsonDocument doc = JsonDocument.Parse(Input ?? string.Empty);
			// The relaxed encoder keeps non-ASCII text and characters such as < and & as written
			// instead of escaping them.
			Output = JsonSerializer.Serialize(doc.RootElement, new JsonSerializerOptions { WriteIndented = indented, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
			Status = indented ? "Formatted." : "Minified.";
		}
		catch (JsonException ex)
		{
			Status = "Invalid JSON: " + ex.Message;
		}
	}
}
