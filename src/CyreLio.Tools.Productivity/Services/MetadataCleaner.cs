/*
 * Chooses a method by lower-cased extension and refuses to write over the input itself. Images go
 * through SkiaImageProcessor.StripMetadata at quality 95. Office files are copied and then edited
 * in place as packages. PDFs are opened for modification and saved to the new path. Other
 * extensions throw NotSupportedException before anything is written.
 */
using CyreLio.Tools.Image;
using PdfSharp.Pdf.IO;

namespace CyreLio.Tools.Productivity.Services;

/// <summary>
/// Writes a copy of a file, under the same name in the output folder, without its author, device
/// and location details: images are re-encoded, Office files lose their package properties, PDFs
/// their document information.
/// </summary>
internal static class MetadataCleaner
{
    public static void Clean(string input, string outputFolder)
    {
        var output = Path.Combine(outputFolder, Path.GetFileName(input));
        // Comparing full paths catches relative and absolute spellings of the same file, e.g. an
        // output folder of "." for a file in the current folder.
        if (Path.GetFullPath(output) == Path.GetFullPath(input))
            throw new InvalidOperationException("The output folder must differ from the file's folder.");

        switch (Path.GetExtension(input).ToLowerInvariant())
        {
            case ".jpg" or ".jpeg" or ".png" or ".webp" or ".bmp" or ".gif":
                SkiaImageProcessor.StripMetadata(input, output, 95);
                break;
            case ".docx" or ".xlsx" or ".pptx":
                // Copying first means the package edits below touch only the output. Overwrite
                // replaces an earlier output of the same name.
                File.Copy(input, output, true);
                CleanOffice(output);
                break;
            case ".pdf":
                CleanPdf(input, output);
                break;
            default:
                throw new NotSupportedException("Unsupported file type.");
        }
    }

    private static void CleanOffice(string path)
    {
        using var package = System.IO.Packaging.Package.Open(path, FileMode.Open, FileAccess.ReadWrite);
        var p = package.PackageProperties;
        // Each chained assignment sets every listed core property to null.
        p.Creator = p.LastModifiedBy = p.Title = p.Subject = p.Keywords = p.Description = null;
        p.Category = p.ContentStatus = p.Identifier = p.Version = p.Revision = p.Language = null;
        // The created, modified and last-printed dates are cleared as well.
        p.Created = p.Modified = p.LastPrinted = null;
        // The extended part names the editing program, company and manager.
        var extended = package.GetParts().FirstOrDefault(part => part.ContentType == "application/vnd.openxmlformats-officedocument.extended-properties+xml");
        if (extended is not null)
        {
            // Relationships from the package root to that part are removed before the part itself.
            // ToList snapshots them so deleting does not change the collection being enumerated.
            // The leading slash is trimmed on both sides so "/x" and "x" compare equal.
            foreach (var rel in package.GetRelationships().Where(r => r.TargetUri.OriginalString.TrimStart('/') == extended.Uri.OriginalString.TrimStart('/')).ToList())
                package.DeleteRelationship(rel.Id);
            package.DeletePart(extended.Uri);
        }
    }

    private static void CleanPdf(string input, string output)
    {
        using var document = PdfReader.Open(input, PdfDocumentOpenMode.Modify);
        // Keys are copied before removal so the dictionary is not changed while it is enumerated.
        // Every Info entry is removed, not only the author fields.
        foreach (var key in document.Info.Elements.Keys.ToList())
            document.Info.Elements.Remove(key);
        document.Save(output);
    }
}
