/*
 * Shared file-picker filters: one that shows only PDFs, and one for PNG and JPEG images that also
 * offers an all-files choice.
 */
using CyreLio.Core.Services;

namespace CyreLio.Tools.Documents;

internal static class DocumentHelpers
{
    public static readonly IReadOnlyList<FilePickerFilter> PdfFilters =
    [
        new FilePickerFilter("PDF", ["pdf"]),
    ];

    public static readonly IReadOnlyList<FilePickerFilter> ImageFilters =
    [
        new FilePickerFilter("Images", ["png", "jpg", "jpeg"]),
        new FilePickerFilter("All files", ["*"]),
    ];
}
