/*
 * Converts Input to and from percent-encoded form with the Uri helpers, writing the result to
 * Output and a short message to Status.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace CyreLio.Tools.DevUtils.ViewModels;

public sealed partial class UrlCodecViewModel : DevToolViewModelBase
{
	[ObservableProperty]
	public partial string Input { get; set; }

	[ObservableProperty]
	public partial string Output { get; set; }

	[RelayCommand]
	private void Encode()
	{
		// EscapeDataString percent-encodes every character outside the unreserved set, so "a b&c"
		// becomes "a%20b%26c".
		Output = Uri.EscapeDataString(Input ?? string.Empty);
		Status = "Encoded.";
	}

	[RelayCommand]
	private void Decode()
	{
		try
		{
			// On an exception, Output keeps its previous value and only Status shows the error.
			Output = Uri.UnescapeDataString(Input ?? string.Empty);
			Status = "Decoded.";
		}
		catch (Exception ex)
		{
			Status = "Error: " + ex.Message;
		}
	}
}
