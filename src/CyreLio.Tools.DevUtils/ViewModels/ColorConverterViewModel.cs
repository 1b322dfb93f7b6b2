/*
 * Converts a hex colour into rgb() and hsl() strings: the hex text is normalised and parsed into
 * one integer, its bytes become the channels, and those feed the usual RGB-to-HSL formula.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Globalization;

namespace CyreLio.Tools.DevUtils.ViewModels;

public sealed partial class ColorConverterViewModel : DevToolViewModelBase
{
	[ObservableProperty]
	public partial string Hex { get; set; } = "#3366CC";

	[ObservableProperty]
	public partial string Rgb { get; set; }

	[ObservableProperty]
	public partial string Hsl { get; set; }

	[RelayCommand]
	private void Convert()
	{
		string hex = (Hex ?? string.Empty).Trim().TrimStart('#');
		// The short form doubles each digit, so 36C becomes 3366CC.
		if (hex.Length == 3) hex = string.Concat(hex.Select(c => $"{c}{c}"));
		if (hex.Length != 6 || !int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int value))
		{
			Status = "Enter a colour as #RRGGBB or #RGB.";
			return;
		}

		int r = (value >> 16) & 0xFF, g = (value >> 8) & 0xFF, b = value & 0xFF;
		Rgb = $"rgb({r}, {g}, {b})";

		double rf = r / 255.0, gf = g / 255.0, bf = b / 255.0;
		double max = Math.Max(rf, Math.Max(gf, bf)), min = Math.Min(rf, Math.Min(gf, bf));
		double l = (max + min) / 2, d = max - min, h = 0, s = 0;
		// A grey has d = 0, so hue and saturation stay 0 and the division is skipped.
		if (d > 0)
		{
			s = d / (1 - Math.Abs(2 * l - 1));
			// With the default #3366CC: r, g, b = 51, 102, 204, l = 0.5, d = 0.6, s = 0.6, and
			// blue is max, so h = 60 × (−0.2 / 0.6 + 4) = 220, giving hsl(220, 60%, 50%).
			h = max == rf ? 60 * (((gf - bf) / d) % 6) : max == gf ? 60 * ((bf - rf) / d + 2) : 60 * ((rf - gf) / d + 4);
			if (h < 0) h += 360;
		}
		Hsl = $"hsl({Math.Round(h)}, {Math.Round(s * 100)}%, {Math.Round(l * 100)}%)";
		Status = "Converted.";
	}
}
