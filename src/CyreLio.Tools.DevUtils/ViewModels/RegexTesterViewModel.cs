/*
 * Runs a user-entered regular expression over the bound text and lists each match with its index
 * and captured groups. The Test command builds the options from the two checkboxes, collects every
 * match into Output and reports the count or any parse or timeout error through Status.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Text;
using System.Text.RegularExpressions;

namespace CyreLio.Tools.DevUtils.ViewModels;

public sealed partial class RegexTesterViewModel : DevToolViewModelBase
{
	[ObservableProperty]
	public partial string Pattern { get; set; }

	[ObservableProperty]
	public partial string Text { get; set; }

	[ObservableProperty]
	public partial bool IgnoreCase { get; set; }

	[ObservableProperty]
	public partial bool Multiline { get; set; }

	[ObservableProperty]
	public partial string Output { get; set; }

	[RelayCommand]
	private void Test()
	{
		// An empty pattern would match at every position, so it is rejected before any regex is
		// built.
		if (string.IsNullOrEmpty(Pattern))
		{
			Status = "Enter a regular expression.";
			return;
		}

		try
		{
			RegexOptions opts = RegexOptions.None;
			if (IgnoreCase) opts |= RegexOptions.IgnoreCase;
			if (Multiline) opts |= RegexOptions.Multiline;
			// The two-second timeout bounds runaway backtracking; exceeding it throws
			// RegexMatchTimeoutException, which may surface while matches are enumerated. Output
			// is assigned only after the loop, so on any error it keeps its previous text.
			Regex regex = new(Pattern, opts, TimeSpan.FromSeconds(2));
			MatchCollection matches = regex.Matches(Text ?? string.Empty);
			StringBuilder sb = new();
			int n = 1;
			foreach (Match m in matches)
			{
				sb.AppendLine($"[{n++}] @{m.Index} \"{m.Value}\"");
				// Group 0 is the whole match, so the loop starts at 1, and unmatched optional
				// groups are skipped. For example, pattern (a)(b)? on "a" gives "[1] @0 "a"" then
				// only "group 1: "a"".
				for (int g = 1; g < m.Groups.Count; g++)
				{
					Group grp = m.Groups[g];
					if (grp.Success) sb.AppendLine($"      group {g}: \"{grp.Value}\"");
				}
			}
			Output = sb.ToString();
			Status = $"{matches.Count} match(es).";
		}
		catch (RegexParseException ex)
		{
			Status = "Invalid regex: " + ex.Message;
		}
		catch (RegexMatchTimeoutException)
		{
			Status = "Matching timed out (pattern too expensive).";
		}
	}
}
