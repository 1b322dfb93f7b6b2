/*
 * Helpers shared by the image tools: one list of save-dialog filters and a builder for suggested
 * output file names.
 */
using CyreLio.Core.Services;

namespace CyreLio.Tools.Image;

internal static class ImageToolHelpers
{
    /// <summary>
    /// The last entry matches every file; the compress and convert tools pick it with index ^1, so
    /// it must stay last.
    /// </summary>
    public static readonly IReadOnlyList<FilePickerFilter> ImageFilters = new[]
    {
        new FilePickerFilter("Images", new[] { "png", "jpg", "jpeg", "bmp", "gif", "webp", "tiff" }),
        new FilePickerFilter("All files", new[] { "*" })
    };

    public static string SuggestName(string? inputPath, string suffix, string? extension = null)
    {
        if (string.IsNullOrWhiteSpace(inputPath))
        {
            // With no input path the name is fixed, e.g. suffix "clean" gives "image-clean.png".
            return "image-" + suffix + "." + (extension ?? "png");
        }

        var stem = Path.GetFileNameWithoutExtension(inputPath);
        // A given extension replaces the input's, with or without a leading dot: "cat.jpg" with
        // "resized" and "webp" gives "cat-resized.webp"; without one it stays "cat-resized.jpg".
        var ext = extension is not null ? "." + extension.TrimStart('.') : Path.GetExtension(inputPath);
        return stem + "-" + suffix + ext;
    }
}
