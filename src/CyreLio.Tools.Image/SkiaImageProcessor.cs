/*
 * Each public operation decodes the input file into a bitmap, builds a new bitmap by scaling,
 * cropping, rotating or drawing text, and passes it to Save. Save picks the encoder from an
 * explicit format name or, when none is given, from the output path's extension. It then writes a
 * new file, replacing any file at that path. Unreadable input and failed Skia calls surface as
 * InvalidOperationException, and the tools turn that into a failure message. No state is shared
 * between calls.
 */
using SkiaSharp;

namespace CyreLio.Tools.Image;

/// <summary>
/// Image processing built on SkiaSharp.
/// </summary>
internal static class SkiaImageProcessor
{
    /// <summary>Supported output formats.</summary>
    public static readonly IReadOnlyList<string> SupportedFormats = new[] { "png", "jpeg", "webp" };

    /// <summary>
    /// Width is clamped to at least 1 pixel. With keepAspect the height argument is ignored and the
    /// height is derived from the width: 800x600 resized to width 400 gives height round(600 × 0.5)
    /// = 300.
    /// </summary>
    public static void Resize(string input, string output, int width, int height, bool keepAspect, string format, int quality)
    {
        using var bitmap = Decode(input);
        var targetW = Math.Max(1, width);
        var targetH = keepAspect
            ? Math.Max(1, (int)Math.Round(bitmap.Height * (targetW / (double)bitmap.Width)))
            : Math.Max(1, height);

        var info = new SKImageInfo(targetW, targetH);
        using var scaled = bitmap.Resize(info, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear))
            ?? throw new InvalidOperationException("Resize operation failed.");

        Save(scaled, output, format, quality);
    }

    public static void Crop(string input, string output, int x, int y, int width, int height, string format, int quality)
    {
        using var bitmap = Decode(input);
        // Only the far edges are checked against the decoded size: x=100, width=300 on a
        // 350-pixel-wide image throws, and the message reports the real dimensions.
        if (x + width > bitmap.Width || y + height > bitmap.Height)
        {
            throw new InvalidOperationException($"Crop region exceeds image bounds ({bitmap.Width}x{bitmap.Height}).");
        }

        using var cropped = new SKBitmap(width, height, isOpaque: false);
        if (!bitmap.ExtractSubset(cropped, SKRectI.Create(x, y, width, height)))
        {
            throw new InvalidOperationException("Crop operation failed.");
        }

        Save(cropped, output, format, quality);
    }

    public static void Convert(string input, string output, string format, int quality)
    {
        using var bitmap = Decode(input);
        Save(bitmap, output, format, quality);
    }

    public static void ResizePercent(string input, string output, double percent, string format, int quality)
    {
        using var bitmap = Decode(input);
        var scale = percent / 100.0;
        // Both sides use the same factor and never drop below 1 pixel. 1000x500 at 50 gives
        // 500x250, and 0.01 percent gives 1x1.
        var targetW = Math.Max(1, (int)Math.Round(bitmap.Width * scale));
        var targetH = Math.Max(1, (int)Math.Round(bitmap.Height * scale));

        var info = new SKImageInfo(targetW, targetH);
        using var scaled = bitmap.Resize(info, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear))
            ?? throw new InvalidOperationException("Resize operation failed.");

        Save(scaled, output, format, quality);
    }

    public static void CropToAspect(string input, string output, double aspectWidth, double aspectHeight, string format, int quality)
    {
        using var bitmap = Decode(input);
        // The result is the largest centred rectangle with the requested ratio. A source wider
        // than the target keeps its full height and trims the sides; any other source keeps its
        // full width and trims top and bottom.
        var targetAspect = aspectWidth / aspectHeight;

        int width, height;
        // Example: 1920x1080 to 1:1 gives 1080x1080 at x=420, y=0. 1000x1000 to 4:3 gives 1000x750
        // at x=0, y=125.
        if (bitmap.Width / (double)bitmap.Height > targetAspect)
        {
            height = bitmap.Height;
            width = (int)Math.Round(bitmap.Height * targetAspect);
        }
        else
        {
            width = bitmap.Width;
            height = (int)Math.Round(bitmap.Width / targetAspect);
        }

        int x = (bitmap.Width - width) / 2;
        int y = (bitmap.Height - height) / 2;

        using var cropped = new SKBitmap(width, height, isOpaque: false);
        if (!bitmap.ExtractSubset(cropped, SKRectI.Create(x, y, width, height)))
        {
            throw new InvalidOperationException("Crop operation failed.");
        }

        Save(cropped, output, format, quality);
    }

    public static void RotateFlip(string input, string output, int degrees, bool flipHorizontal, bool flipVertical, string format, int quality)
    {
        using var bitmap = Decode(input);

        // Only exactly 90 and 270 swap the output dimensions, so 400x300 turned by 90 becomes
        // 300x400. Every other angle keeps the source size, and any part turned outside that frame
        // is cut off.
        bool swap = degrees == 90 || degrees == 270;
        int targetW = swap ? bitmap.Height : bitmap.Width;
        int targetH = swap ? bitmap.Width : bitmap.Height;

        using var result = new SKBitmap(targetW, targetH, isOpaque: false);
        using (var canvas = new SKCanvas(result))
        {
            canvas.Clear(SKColors.Transparent);
            // Transforms are applied around the centres: move the origin to the output centre,
            // rotate, mirror with a negative scale, then shift back by half the source size. This
            // keeps the source centre on the output centre.
            canvas.Translate(targetW / 2f, targetH / 2f);
            canvas.RotateDegrees(degrees);
            canvas.Scale(flipHorizontal ? -1 : 1, flipVertical ? -1 : 1);
            canvas.Translate(-bitmap.Width / 2f, -bitmap.Height / 2f);
            using var image = SKImage.FromBitmap(bitmap);
            canvas.DrawImage(image, 0, 0);
        }

        Save(result, output, format, quality);
    }

    public static void Watermark(string input, string output, string text, string position, double opacity, int fontSize, string format, int quality)
    {
        using var bitmap = Decode(input);
        // The source is redrawn onto a new bitmap that allows transparency, and the text is
        // painted over that copy.
        using var canvasBitmap = new SKBitmap(bitmap.Width, bitmap.Height, isOpaque: false);
        using (var canvas = new SKCanvas(canvasBitmap))
        {
            using (var image = SKImage.FromBitmap(bitmap))
            {
                canvas.DrawImage(image, 0, 0);
            }

            // Opacity is clamped to 0–1 and scaled to alpha, e.g. 0.4 gives 102. The white fill
            // and the black shadow share that alpha.
            var alpha = (byte)Math.Clamp(opacity * 255.0, 0, 255);
            using var font = new SKFont(SKTypeface.Default, fontSize);
            using var fill = new SKPaint
            {
                Color = new SKColor(255, 255, 255, alpha),
                IsAntialias = true
            };
            using var shadow = new SKPaint
            {
                Color = new SKColor(0, 0, 0, alpha),
                IsAntialias = true
            };

            var textWidth = font.MeasureText(text);
            // The margin scales with the font, e.g. 36 gives 21.6 pixels.
            var margin = fontSize * 0.6f;

            // Y is the text baseline, so the top positions add fontSize to keep the glyphs inside
            // the image. Labels must match exactly; "Bottom-right" and any unmatched value use the
            // default arm at the bottom right.
            var (x, y) = position switch
            {
                "Top-left" => (margin, margin + fontSize),
                "Top-right" => (bitmap.Width - textWidth - margin, margin + fontSize),
                "Bottom-left" => (margin, bitmap.Height - margin),
                "Center" => ((bitmap.Width - textWidth) / 2f, bitmap.Height / 2f),
                _ => (bitmap.Width - textWidth - margin, bitmap.Height - margin)
            };

            // The shadow is drawn first, 1.5 pixels down and to the right, so the white text drawn
            // next covers it and keeps a dark edge.
            canvas.DrawText(text, x + 1.5f, y + 1.5f, font, shadow);
            canvas.DrawText(text, x, y, font, fill);
        }

        Save(canvasBitmap, output, format, quality);
    }

    public static void StripMetadata(string input, string output, int quality)
    {
        using var bitmap = Decode(input);
        // A null format makes Save take the encoder from the output file's extension.
        Save(bitmap, output, null, quality);
    }

    /// <summary>
    /// A file Skia cannot read yields null, which becomes an exception carrying a user-facing
    /// message.
    /// </summary>
    private static SKBitmap Decode(string input)
        => SKBitmap.Decode(input) ?? throw new InvalidOperationException("Unable to read the image file.");

    private static void Save(SKBitmap bitmap, string output, string? format, int quality)
    {
        // An explicit format wins over the output extension: saving "out.png" with format "jpeg"
        // writes JPEG data.
        var encodedFormat = ResolveFormat(format ?? Path.GetExtension(output));

        // Re-encoding through SkiaSharp drops embedded EXIF/GPS/metadata entirely, which is how we scrub it.
        using var image = SKImage.FromBitmap(bitmap);
        // Quality is clamped to 1–100, so 0 becomes 1 and 150 becomes 100.
        using var data = image.Encode(encodedFormat, Math.Clamp(quality, 1, 100))
            ?? throw new InvalidOperationException("Encoding to the chosen format is not supported.");
        // The file is created only after encoding succeeds, so a failed encode leaves no file at
        // the output path.
        using var stream = File.Create(output);
        data.SaveTo(stream);
    }

    /// <summary>Maps "png"/".png", "jpg"/"jpeg", "webp" to a Skia encoded format.</summary>
    private static SKEncodedImageFormat ResolveFormat(string formatOrExtension)
    {
        // ".JPG" becomes "jpg" and maps to JPEG. Any other value, such as "bmp", "gif" or an empty
        // extension, encodes as PNG.
        var key = formatOrExtension.Trim('.').ToLowerInvariant();
        return key switch
        {
            "jpg" or "jpeg" => SKEncodedImageFormat.Jpeg,
            "webp" => SKEncodedImageFormat.Webp,
            _ => SKEncodedImageFormat.Png
        };
    }
}
