/*
 * Encodes the input text to Base64 through its UTF-8 bytes and decodes Base64 back to text,
 * reporting each outcome on the shared status line.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Text;

namespace CyreLio.Tools.DevUtils.ViewModels;

public sealed partial class Base64ViewModel : DevToolViewModelBase
{
	[ObservableProperty]
	public partial string Input { get; set; }

	[ObservableProperty]
	public partial string Output { get; set; }

	[RelayCommand]
	private void Encode()
	{
		Output = Convert.ToBase64String(Encoding.UTF8.GetBytes(Input ?? string.Empty));
		Status = "Encoded.";
	}

	[RelayCommand]
	private void Decode()
	{
		// Surrounding whitespace is trimmed before decoding; on malformed input only Status
		// changes and the previous Output stays.
		try
		{
			Output = Encoding.UTF8.GetString(Convert.FromBase64String((Input ?? string.Empty).Trim()));
			Status = "Decoded.";
		}
		catch (FormatException)
		{
			Status = "Invalid Base64 input.";
		}
	}
}
