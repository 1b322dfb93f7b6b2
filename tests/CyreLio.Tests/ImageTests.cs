/*
 * Drives each image tool's view model through its RunCommand against generated red-and-blue
 * images. It then checks the written file's size, format or sample pixels with SkiaSharp, and one
 * test calls SkiaImageProcessor.Convert directly. The status text carries the outcome, so several
 * tests assert exact messages for missing input, empty text or a crop out of range. xUnit builds a
 * new instance for each test, so each test gets its own temporary folder from Harness.TempDir.
 */
using CyreLio.Tools.Image;
using CyreLio.Tools.Image.ViewModels;
using SkiaSharp;

namespace CyreLio.Tests;

public class ImageTests
{
    private readonly string _dir = Harness.TempDir();

    /// <summary>
    /// Every call writes to the same in.png in the test's folder, so a later call replaces the
    /// earlier image. The defaults give 200x100, red on x 0–99 and blue on x 100–199.
    /// </summary>
    private string Input(int width = 200, int height = 100) => Harness.MakeImage(Path.Combine(_dir, "in.png"), width, height);

    /// <summary>
    /// The codec reads only the header, which is enough to assert the encoded format and the pixel
    /// size.
    /// </summary>
    private static SKCodec Read(string path) => SKCodec.Create(path);

    [Fact]
    public async Task Resize_by_pixels_with_and_without_aspect_and_by_percent()
    {
        var vm = Harness.Open<ResizeImageViewModel>("image.resize");
        // Running before any input is chosen must leave a status message rather than throw.
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal("Please choose a valid input image.", vm.Status);

        vm.InputPath = Input();
        vm.OutputPath = Path.Combine(_dir, "out.png");
        // With the aspect ratio kept, a width of 50 on a 200x100 image gives a height of 100 × 50
        // / 200 = 25.
        vm.Width = 50;
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal(new SKSizeI(50, 25), Read(vm.OutputPath).Info.Size);

        vm.MaintainAspectRatio = false;
        // With the aspect lock off, both values are used as given, so the width stays 50 and the
        // height becomes 40.
        vm.Height = 40;
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal(new SKSizeI(50, 40), Read(vm.OutputPath).Info.Size);

        vm.SelectedMode = "Percentage";
        // Percentage mode ignores the pixel fields: 25 % of 200x100 is 50x25.
        vm.Percent = 25;
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal(new SKSizeI(50, 25), Read(vm.OutputPath).Info.Size);
        Assert.Equal($"Saved to {vm.OutputPath}", vm.Status);
    }

    [Fact]
    public async Task Crop_takes_a_pixel_region_or_the_largest_centred_aspect_and_rejects_out_of_bounds()
    {
        var vm = Harness.Open<CropImageViewModel>("image.crop");
        vm.InputPath = Input();
        vm.OutputPath = Path.Combine(_dir, "crop.png");
        // The region spans x 120–169 and y 10–39, wholly inside the blue right half, so the crop's
        // first pixel is blue.
        vm.X = 120; vm.Y = 10; vm.Width = 50; vm.Height = 30;
        await vm.RunCommand.ExecuteAsync(null);
        using (var bitmap = SKBitmap.Decode(vm.OutputPath))
        {
            Assert.Equal(new SKSizeI(50, 30), bitmap.Info.Size);
            Assert.Equal(SKColors.Blue, bitmap.GetPixel(0, 0));
        }

        // A 1:1 aspect on 200x100 takes the largest centred square, 100x100 from x 50 to 149. Its
        // column 49 is source column 99 (last red) and its column 50 is source column 100 (first
        // blue).
        vm.SelectedAspect = "1:1";
        await vm.RunCommand.ExecuteAsync(null);
        using (var bitmap = SKBitmap.Decode(vm.OutputPath))
        {
            Assert.Equal(new SKSizeI(100, 100), bitmap.Info.Size);
            Assert.Equal(SKColors.Red, bitmap.GetPixel(49, 50));
            Assert.Equal(SKColors.Blue, bitmap.GetPixel(50, 50));
        }

        vm.SelectedAspect = "Custom";
        // Back in Custom mode, a region starting at x 160 runs past the 200-pixel width, so the
        // status names the image size as an error.
        vm.X = 160;
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal("Error: Crop region exceeds image bounds (200x100).", vm.Status);
    }

    [Fact]
    public async Task Convert_and_compress_write_the_chosen_format()
    {
        var convert = Harness.Open<ConvertImageViewModel>("image.convert");
        convert.InputPath = Input();
        convert.OutputPath = Path.Combine(_dir, "out.jpg");
        convert.SelectedFormat = "jpeg";
        await convert.RunCommand.ExecuteAsync(null);
        Assert.Equal(SKEncodedImageFormat.Jpeg, Read(convert.OutputPath).EncodedFormat);

        var compress = Harness.Open<CompressImageViewModel>("image.compress");
        // A 400x400 input is used here, and compression must change only the encoding, not the
        // dimensions.
        compress.InputPath = Input(400, 400);
        compress.OutputPath = Path.Combine(_dir, "small.webp");
        compress.SelectedFormat = "webp";
        compress.Quality = 30;
        await compress.RunCommand.ExecuteAsync(null);
        Assert.Equal(SKEncodedImageFormat.Webp, Read(compress.OutputPath).EncodedFormat);
        Assert.Equal(new SKSizeI(400, 400), Read(compress.OutputPath).Info.Size);
    }

    [Fact]
    public void Unknown_format_is_written_as_png()
    {
        var output = Path.Combine(_dir, "out.bmp");
        // The output name ends in .bmp, yet an unrecognised format string falls back to PNG bytes.
        SkiaImageProcessor.Convert(Input(), output, "bmp", 90);
        Assert.Equal(SKEncodedImageFormat.Png, Read(output).EncodedFormat);
    }

    [Fact]
    public async Task Rotate_swaps_sides_on_quarter_turns_and_flip_mirrors()
    {
        var vm = Harness.Open<RotateFlipImageViewModel>("image.rotate");
        vm.InputPath = Input();
        vm.OutputPath = Path.Combine(_dir, "rot.png");
        // A quarter turn swaps the sides of 200x100, giving 100x200.
        vm.Rotation = 270;
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal(new SKSizeI(100, 200), Read(vm.OutputPath).Info.Size);

        vm.Rotation = 180;
        await vm.RunCommand.ExecuteAsync(null);
        using (var bitmap = SKBitmap.Decode(vm.OutputPath))
        {
            Assert.Equal(new SKSizeI(200, 100), bitmap.Info.Size);
            // A half turn moves the blue half to the left, so pixel (10, 50), red in the source,
            // becomes blue.
            Assert.Equal(SKColors.Blue, bitmap.GetPixel(10, 50));
        }

        vm.Rotation = 0;
        // With no rotation, a horizontal mirror alone also brings blue to (10, 50).
        vm.FlipHorizontal = true;
        await vm.RunCommand.ExecuteAsync(null);
        using (var bitmap = SKBitmap.Decode(vm.OutputPath))
            Assert.Equal(SKColors.Blue, bitmap.GetPixel(10, 50));
    }

    [Fact]
    public async Task Watermark_draws_text_in_the_chosen_corner()
    {
        var vm = Harness.Open<WatermarkImageViewModel>("image.watermark");
        vm.InputPath = Harness.MakeImage(Path.Combine(_dir, "in.png"), 400, 200);
        vm.OutputPath = Path.Combine(_dir, "wm.png");
        // Empty text is refused with a status message.
        vm.Text = "";
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal("Please enter watermark text.", vm.Status);

        vm.Text = "WWWW";
        vm.Opacity = 1;
        await vm.RunCommand.ExecuteAsync(null);
        using var bitmap = SKBitmap.Decode(vm.OutputPath);
        Assert.Equal(new SKSizeI(400, 200), bitmap.Info.Size);
        // Reports whether any pixel in the half-open box [x0, x1) × [y0, y1) differs from the
        // given background colour.
        bool Changed(int x0, int x1, int y0, int y1, SKColor background) =>
            Enumerable.Range(x0, x1 - x0).Any(x => Enumerable.Range(y0, y1 - y0).Any(y => bitmap.GetPixel(x, y) != background));
        // At its default placement, the text must mark some pixel in the bottom-right quadrant of
        // the 400x200 image, while the red top-left quadrant stays untouched.
        Assert.True(Changed(200, 400, 100, 200, SKColors.Blue));
        Assert.False(Changed(0, 200, 0, 100, SKColors.Red));
    }

    [Fact]
    public async Task Clean_metadata_drops_the_exif_block()
    {
        var source = Harness.MakeImage(Path.Combine(_dir, "photo.jpg"), 64, 64, SKEncodedImageFormat.Jpeg);
        var bytes = File.ReadAllBytes(source);
        var exif = "Exif\0\0GPS-SECRET"u8.ToArray();
        // These bytes form a JPEG APP1 segment: the marker, then a big-endian length that counts
        // its own two bytes (6 + 10 + 2 = 18), then the Exif payload.
        var app1 = new byte[] { 0xFF, 0xE1, 0, (byte)(exif.Length + 2) }.Concat(exif);
        // The segment is spliced right after the two-byte start-of-image marker, so the file still
        // begins as a JPEG.
        File.WriteAllBytes(source, bytes.Take(2).Concat(app1).Concat(bytes.Skip(2)).ToArray());

        var vm = Harness.Open<ScrubMetadataViewModel>("image.scrub");
        vm.InputPath = source;
        vm.OutputPath = Path.Combine(_dir, "clean.jpg");
        await vm.RunCommand.ExecuteAsync(null);
        var cleaned = File.ReadAllBytes(vm.OutputPath);
        Assert.Equal(SKEncodedImageFormat.Jpeg, Read(vm.OutputPath).EncodedFormat);
        // Latin-1 maps each byte to one character, so the marker text can be searched for in a
        // string.
        Assert.DoesNotContain("GPS-SECRET", System.Text.Encoding.Latin1.GetString(cleaned));
        // The source still holds the marker text, so the tool writes a new file and leaves its
        // input as it was.
        Assert.Contains("GPS-SECRET", System.Text.Encoding.Latin1.GetString(File.ReadAllBytes(source)));
    }
}
