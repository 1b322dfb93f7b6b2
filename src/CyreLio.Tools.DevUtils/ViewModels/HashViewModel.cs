/*
 * Hashes the UTF-8 bytes of the input with the algorithm picked from Algorithms and shows the
 * digest as lowercase hex.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Security.Cryptography;
using System.Text;

namespace CyreLio.Tools.DevUtils.ViewModels;

public sealed partial class HashViewModel : DevToolViewModelBase
{
	public IReadOnlyList<string> Algorithms { get; } = ["MD5", "SHA-1", "SHA-256", "SHA-512"];

	[ObservableProperty]
	public partial string SelectedAlgorithm { get; set; } = "SHA-256";

	[ObservableProperty]
	public partial string Input { get; set; }

	[ObservableProperty]
	public partial string Output { get; set; }

	[RelayCommand]
	private void Compute()
	{
		byte[] data = Encoding.UTF8.GetBytes(Input ?? string.Empty);
		// Any name outside the three matched cases, SHA-256 included, uses SHA-256.
		byte[] hash = SelectedAlgorithm switch
		{
			"MD5" => MD5.HashData(data),
			"SHA-1" => SHA1.HashData(data),
			"SHA-512" => SHA512.HashData(data),
			_ => SHA256.HashData(data),
		};
		// Each byte becomes two hex digits, so SHA-256 yields 64 characters and MD5 32.
		Output = Convert.ToHexStringLower(hash);
		Status = $"{SelectedAlgorithm} computed.";
	}
}
