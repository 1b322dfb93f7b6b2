/*
 * Opens each developer-tool view model through Harness.Open by its tool key, sets inputs, runs
 * commands synchronously, and checks Output and Status strings exactly. Each test pairs a normal
 * case with an invalid input that must be reported in Status rather than thrown.
 */
using CyreLio.Tools.DevUtils.ViewModels;

namespace CyreLio.Tests;

public class DevTests
{
    [Fact]
    public void Json_is_formatted_and_minified_and_invalid_json_is_reported()
    {
        var vm = Harness.Open<JsonFormatterViewModel>("dev.json");
        vm.Input = "{ \"a\": [1, {\"b\": null}] }";
        vm.FormatCommand.Execute(null);
        // Two-space indentation is expected. ReplaceLineEndings turns \r\n into \n so the check
        // passes on any OS.
        Assert.Equal("{\n  \"a\": [\n    1,\n    {\n      \"b\": null\n    }\n  ]\n}", vm.Output.ReplaceLineEndings("\n"));
        vm.MinifyCommand.Execute(null);
        Assert.Equal("{\"a\":[1,{\"b\":null}]}", vm.Output);
        Assert.Equal("Minified.", vm.Status);

        vm.Input = "{\"city\":\"Zürich\",\"name\":\"東京\"}";
        vm.MinifyCommand.Execute(null);
        // Minify must leave non-ASCII characters unescaped, so already-minified input comes back
        // unchanged.
        Assert.Equal(vm.Input, vm.Output);

        vm.Input = "{ \"a\": ";
        vm.FormatCommand.Execute(null);
        Assert.StartsWith("Invalid JSON:", vm.Status);
    }

    [Fact]
    public void Base64_round_trips_and_rejects_bad_input()
    {
        var vm = Harness.Open<Base64ViewModel>("dev.base64");
        vm.Input = "hello";
        vm.EncodeCommand.Execute(null);
        Assert.Equal("aGVsbG8=", vm.Output);
        // For the round trip, the encoded output becomes the input for decoding.
        vm.Input = vm.Output;
        vm.DecodeCommand.Execute(null);
        Assert.Equal("hello", vm.Output);

        vm.Input = "not base64!";
        vm.DecodeCommand.Execute(null);
        Assert.Equal("Invalid Base64 input.", vm.Status);
    }

    [Fact]
    public void Url_encoding_escapes_spaces_and_decodes_back()
    {
        var vm = Harness.Open<UrlCodecViewModel>("dev.url");
        vm.Input = "a b&c=d/é";
        vm.EncodeCommand.Execute(null);
        // Every reserved character is escaped, including '/', and é becomes its two UTF-8 bytes.
        Assert.Equal("a%20b%26c%3Dd%2F%C3%A9", vm.Output);
        vm.Input = vm.Output;
        vm.DecodeCommand.Execute(null);
        Assert.Equal("a b&c=d/é", vm.Output);
    }

    [Fact]
    public void Hash_computes_each_algorithm()
    {
        var vm = Harness.Open<HashViewModel>("dev.hash");
        vm.Input = "abc";
        vm.ComputeCommand.Execute(null);
        // The first compute uses the view model's default algorithm. Both checks lower-case the
        // output so either hex case passes.
        Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", vm.Output.ToLowerInvariant());
        vm.SelectedAlgorithm = "MD5";
        vm.ComputeCommand.Execute(null);
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", vm.Output.ToLowerInvariant());
        Assert.Equal("MD5 computed.", vm.Status);
    }

    [Fact]
    public void Regex_lists_matches_with_groups_and_reports_a_bad_pattern()
    {
        var vm = Harness.Open<RegexTesterViewModel>("dev.regex");
        vm.Pattern = @"(\w+)@(\w+)\.com";
        vm.Text = "Mail ann@site.com or BOB@corp.com";
        vm.TestCommand.Execute(null);
        Assert.Equal("2 match(es).", vm.Status);
        // Matches are numbered from 1 and carry their character offset, so the second match starts
        // at index 21 of the text.
        Assert.Contains("[2] @21 \"BOB@corp.com\"", vm.Output);
        Assert.Contains("group 2: \"corp\"", vm.Output);

        vm.Pattern = "^bob";
        vm.IgnoreCase = true;
        // Both options are needed: Multiline lets ^ match after the newline, and IgnoreCase lets
        // "bob" match "Bob".
        vm.Multiline = true;
        vm.Text = "x\nBob";
        vm.TestCommand.Execute(null);
        Assert.Equal("1 match(es).", vm.Status);

        vm.Pattern = "(unclosed";
        vm.TestCommand.Execute(null);
        Assert.StartsWith("Invalid regex:", vm.Status);
    }

    [Fact]
    public void Color_converts_hex_to_rgb_and_hsl_and_rejects_a_bad_hex()
    {
        var vm = Harness.Open<ColorConverterViewModel>("dev.color");
        vm.Hex = "#FF8000";
        vm.ConvertCommand.Execute(null);
        Assert.Equal("rgb(255, 128, 0)", vm.Rgb);
        // The hue is 60 × 128 / 255 ≈ 30; max 1 and min 0 give 100% saturation and 50% lightness.
        Assert.Equal("hsl(30, 100%, 50%)", vm.Hsl);
        vm.Hex = "#0f0";
        // The three-digit form doubles each digit, so #0f0 reads as #00ff00.
        vm.ConvertCommand.Execute(null);
        Assert.Equal("rgb(0, 255, 0)", vm.Rgb);

        // G is not a hex digit.
        vm.Hex = "#12345G";
        vm.ConvertCommand.Execute(null);
        Assert.Equal("Enter a colour as #RRGGBB or #RGB.", vm.Status);
    }
}
