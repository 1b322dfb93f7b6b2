/*
 * Tests the clipboard manager, the privacy wipe and the bundle-and-share tools on real files made
 * with SkiaSharp, the Open XML SDK and PdfSharp. The clipboard test builds its services with a
 * shown window, and because the store persists between instances, it empties the store first. The
 * share test starts a local HTTP share and stops it in a finally block.
 */
using System.IO.Compression;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;
using CyreLio.Tools.Productivity.Services;
using CyreLio.Tools.Productivity.ViewModels;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Extensions.DependencyInjection;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using SkiaSharp;

namespace CyreLio.Tests;

public class ProductivityTests
{
    private readonly string _dir = Harness.TempDir();

    [AvaloniaFact]
    public async Task Clipboard_history_takes_pasted_text_searches_pins_and_keeps_pinned_items()
    {
        var window = new Window();
        window.Show();
        // The services are built with a window factory so that clipboard access can reach a shown
        // top-level window.
        var services = CyreLio.App.App.BuildServices(() => window);
        var store = services.GetRequiredService<ClipboardStore>();
        // Leftover items from earlier runs are removed first. ToList takes a copy so that removing
        // items does not change the list being enumerated.
        foreach (var item in store.Items.ToList()) store.Remove(item);
        var vm = (ClipboardManagerViewModel)services.GetServices<ITool>().Single(t => t.Id == "productivity.clipboard").CreateViewModel();
        var clipboard = services.GetRequiredService<IClipboardService>();

        foreach (var text in new[] { "first note", "Second NOTE", "first note" })
        {
            await clipboard.SetTextAsync(text);
            await vm.PastePlainCommand.ExecuteAsync(null);
        }
        // Pasting the same text again adds no second entry, so three pastes give two items.
        Assert.Equal(new[] { "first note", "Second NOTE" }, vm.Filtered.Select(i => i.Text));

        vm.SearchText = "second";
        // Search ignores case, so "second" finds "Second NOTE".
        Assert.Equal("Second NOTE", Assert.Single(vm.Filtered).Text);
        vm.SearchText = "";

        vm.PinCommand.Execute(vm.Filtered[1]);
        // Pinning moves the item to the top of the filtered list.
        Assert.Equal("Second NOTE", vm.Filtered[0].Text);
        // After the pin, index 1 holds "first note", which is copied back to the system clipboard.
        await vm.CopyCommand.ExecuteAsync(vm.Filtered[1]);
        Assert.Equal("first note", await clipboard.GetTextAsync());

        vm.ClearHistoryCommand.Execute(null);
        // Clearing the history keeps pinned items, and a new ClipboardStore reading the saved data
        // sees the same single item.
        Assert.Equal("Second NOTE", Assert.Single(vm.Filtered).Text);
        Assert.Equal("Second NOTE", Assert.Single(new ClipboardStore().Items).Text);

        for (int i = 0; i < 105; i++) store.Add("item " + i);
        // The 105 new items plus the pinned one make 106, of which 101 are kept, the pinned one
        // still among them.
        Assert.Equal(101, store.Items.Count);
        Assert.Contains(store.Items, i => i.Pinned);
        vm.DeleteCommand.Execute(vm.Filtered[0]);
        // Deleting the top entry, the pinned one, leaves no pinned item in the store.
        Assert.DoesNotContain(store.Items, i => i.Pinned);
        window.Close();
    }

    [Fact]
    public async Task Privacy_wipe_cleans_images_office_files_and_pdfs_and_reports_other_files()
    {
        var jpg = Harness.MakeImage(Path.Combine(_dir, "photo.jpg"), 32, 32, SKEncodedImageFormat.Jpeg);
        var bytes = File.ReadAllBytes(jpg);
        // A JPEG APP1 segment is spliced in after the start-of-image marker. Its length of 16
        // counts its own two bytes plus 14 bytes of Exif marker text.
        File.WriteAllBytes(jpg, bytes.Take(2).Concat(new byte[] { 0xFF, 0xE1, 0, 16 }).Concat("Exif\0\0Canon-X1"u8.ToArray()).Concat(bytes.Skip(2)).ToArray());

        var docx = Path.Combine(_dir, "report.docx");
        using (var word = WordprocessingDocument.Create(docx, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
        {
            word.AddMainDocumentPart().Document = new DocumentFormat.OpenXml.Wordprocessing.Document(new DocumentFormat.OpenXml.Wordprocessing.Body());
            word.PackageProperties.Creator = "Jane Author";
        }

        var pdf = Path.Combine(_dir, "paper.pdf");
        using (var document = new PdfDocument())
        {
            document.AddPage();
            document.Info.Title = "Secret title";
            document.Save(pdf);
        }
        var txt = Path.Combine(_dir, "notes.txt");
        File.WriteAllText(txt, "x");

        var vm = Harness.Open<PrivacyWipeViewModel>("productivity.privacywipe");
        // The text file makes the run include one unsupported input.
        foreach (var f in new[] { jpg, docx, pdf, txt }) vm.Files.Add(f);
        vm.OutputFolder = Directory.CreateDirectory(Path.Combine(_dir, "clean")).FullName;
        await vm.RunCommand.ExecuteAsync(null);

        // The three supported files are cleaned, and the unsupported one is listed with its reason
        // in the same status line.
        Assert.Equal("Cleaned 3 file(s); 1 failed (notes.txt: Unsupported file type.).", vm.Status);
        Assert.DoesNotContain("Canon-X1", System.Text.Encoding.Latin1.GetString(File.ReadAllBytes(Path.Combine(vm.OutputFolder, "photo.jpg"))));
        using (var word = WordprocessingDocument.Open(Path.Combine(vm.OutputFolder, "report.docx"), false))
            Assert.Null(word.PackageProperties.Creator);
        using (var document = PdfReader.Open(Path.Combine(vm.OutputFolder, "paper.pdf"), PdfDocumentOpenMode.Import))
            Assert.Equal("", document.Info.Title);

        // When the output folder is the input file's own folder, that file is refused with its own
        // reason in the status.
        vm.OutputFolder = _dir;
        vm.Files.Clear();
        vm.Files.Add(pdf);
        await vm.RunCommand.ExecuteAsync(null);
        Assert.EndsWith("(paper.pdf: The output folder must differ from the file's folder.).", vm.Status);
    }

    [Fact]
    public async Task Bundle_keeps_same_named_files_and_share_serves_the_zip_over_http()
    {
        var a = Directory.CreateDirectory(Path.Combine(_dir, "a")).FullName;
        var b = Directory.CreateDirectory(Path.Combine(_dir, "b")).FullName;
        File.WriteAllText(Path.Combine(a, "same.txt"), "from a");
        File.WriteAllText(Path.Combine(b, "same.txt"), "from b");
        var zip = Path.Combine(_dir, "bundle.zip");
        // Both files are named same.txt, yet the bundle holds two distinct entry names. CreateZip
        // returns the archive's size in bytes.
        var size = FileBundler.CreateZip([Path.Combine(a, "same.txt"), Path.Combine(b, "same.txt")], zip, CompressionLevel.Optimal);
        Assert.Equal(new FileInfo(zip).Length, size);
        using (var archive = ZipFile.OpenRead(zip))
            Assert.Equal(2, archive.Entries.Select(e => e.FullName).Distinct().Count());

        var vm = Harness.Open<ShareViewModel>("productivity.share");
        vm.StartShareCommand.Execute(null);
        // With no ZIP and no single file, sharing cannot start.
        Assert.Equal("Create a ZIP first, or add a single file to share.", vm.Status);

        vm.ZipPath = zip;
        vm.StartShareCommand.Execute(null);
        try
        {
            Assert.True(vm.IsSharing, vm.Status);
            // The QR code is returned as PNG bytes, which begin with the PNG signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, vm.QrPng![..4]);
            using var http = new HttpClient();
            // Downloading the share URL returns the ZIP byte for byte.
            Assert.Equal(File.ReadAllBytes(zip), await http.GetByteArrayAsync(vm.ShareUrl));
        }
        finally
        {
            // Stopping in the finally block shuts the share down even when an assertion above
            // fails.
            vm.StopShareCommand.Execute(null);
        }
        Assert.False(vm.IsSharing);

        // A file added after the ZIP was made is not left out of the share by the old archive.
        var picker = new Picks { Save = Path.Combine(_dir, "first.zip"), Open = [Path.Combine(a, "same.txt")] };
        // The stub picker supplies first.zip as the save target and the Open list as the chosen
        // files.
        var later = new ShareViewModel(new JobService(), picker);
        await later.AddFilesCommand.ExecuteAsync(null);
        await later.CreateZipCommand.ExecuteAsync(null);
        // Replacing the Open list makes the next AddFiles pick the copy from folder b.
        picker.Open = [Path.Combine(b, "same.txt")];
        await later.AddFilesCommand.ExecuteAsync(null);
        later.StartShareCommand.Execute(null);
        // There are now two files and the ZIP was made before the second was added, so sharing is
        // refused as if no ZIP existed.
        Assert.Equal("Create a ZIP first, or add a single file to share.", later.Status);
    }

    /// <summary>
    /// The open dialogs return the Open list or its first entry, the save dialog returns Save, and
    /// the folder dialog returns null.
    /// </summary>
    private sealed class Picks : IFilePicker
    {
        public string[] Open { get; set; } = [];
        public string? Save { get; init; }
        public Task<string?> PickOpenFileAsync(string title, IReadOnlyList<FilePickerFilter>? filters = null) => Task.FromResult(Open.FirstOrDefault());
        public Task<IReadOnlyList<string>> PickOpenFilesAsync(string title, IReadOnlyList<FilePickerFilter>? filters = null) => Task.FromResult<IReadOnlyList<string>>(Open);
        public Task<string?> PickSaveFileAsync(string title, string? suggestedFileName = null, string? defaultExtension = null, IReadOnlyList<FilePickerFilter>? filters = null) => Task.FromResult(Save);
        public Task<string?> PickFolderAsync(string title) => Task.FromResult<string?>(null);
    }
}
