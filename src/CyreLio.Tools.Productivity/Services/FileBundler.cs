using System.IO.Compression;

namespace CyreLio.Tools.Productivity.Services;

/// <summary>Zips a set of files and returns the archive's size, so it can be checked against a size limit.</summary>
internal static class FileBundler
{
    public static long CreateZip(IReadOnlyList<string> files, string output, CompressionLevel level)
    {
        // Delete any existing file first, because opening in Create mode over an existing file
        // fails.
        if (File.Exists(output)) File.Delete(output);
        using (var zip = ZipFile.Open(output, ZipArchiveMode.Create))
        {
            var taken = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var path in files)
            {
                var name = Path.GetFileName(path);
                var entryName = name;
                var n = 1;
                // Matching is case-insensitive, so duplicate names from different folders get
                // numbered: a.txt and A.TXT become a.txt and A_1.TXT.
                while (!taken.Add(entryName))
                    entryName = $"{Path.GetFileNameWithoutExtension(name)}_{n++}{Path.GetExtension(name)}";
                zip.CreateEntryFromFile(path, entryName, level);
            }
        }
        // The size is read after the using block has closed the archive, so the finished ZIP is
        // measured, central directory included.
        return new FileInfo(output).Length;
    }
}
