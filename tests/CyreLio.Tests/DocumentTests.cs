/*
 * Runs the document tools against real files in a temporary folder per test instance. PDFs are
 * built with PdfSharp, one page per index with a width of 100 + index points, so a page's source
 * can be told from its width. Images come from Harness.MakeImage or are drawn with SkiaSharp. Each
 * test first runs with missing input to check the status message, then does a valid run whose
 * output is reopened and checked.
 */
using CyreLio.Tools.Documents.ViewModels;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using SkiaSharp;

namespace CyreLio.Tests;

public class DocumentTests
{
    private readonly string _dir = Harness.TempDir();

    private string MakePdf(string name, int pages)
    {
        using var document = new PdfDocument();
        // Widths 100, 101, 102 and so on identify each source page in the output.
        for (int i = 0; i < pages; i++) document.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(100 + i);
        var path = Path.Combine(_dir, name);
        document.Save(path);
        return path;
    }

    private static int PageCount(string path)
    {
        using var document = PdfReader.Open(path, PdfDocumentOpenMode.Import);
        return document.PageCount;
    }

    [Fact]
    public async Task Merge_needs_two_files_and_joins_all_their_pages()
    {
        var vm = Harness.Open<MergePdfViewModel>("docs.merge");
        vm.Files.Add(MakePdf("a.pdf", 2));
        vm.OutputPath = Path.Combine(_dir, "merged.pdf");
        await vm.RunCommand.ExecuteAsync(null);
        // One file is rejected. The same view model is reused once a second file is added.
        Assert.Equal("Add at least two PDF files to merge.", vm.Status);

        vm.Files.Add(MakePdf("b.pdf", 3));
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal(5, PageCount(vm.OutputPath));
        Assert.Equal($"Merged 2 files to {vm.OutputPath}", vm.Status);
    }

    [Fact]
    public async Task Split_clamps_ranges_skips_reversed_ones_and_rejects_an_empty_selection()
    {
        var vm = Harness.Open<SplitPdfViewModel>("docs.split");
        vm.InputPath = MakePdf("ten.pdf", 10);
        vm.OutputPath = Path.Combine(_dir, "part.pdf");
        // Ranges are 1-based, so pages 1–3 and page 5 make four pages.
        vm.Ranges = "1-3, 5";
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal(4, PageCount(vm.OutputPath));
        // The fourth output page is source page 5 (index 4), so its width is 104.
        using (var part = PdfReader.Open(vm.OutputPath, PdfDocumentOpenMode.Import))
            Assert.Equal(104, part.Pages[3].Width.Point);

        // 0-20 covers all ten pages and 7-4 is reversed and skipped; with 99 added, the status
        // still reports ten pages.
        vm.Ranges = "0-20, 7-4, 99";
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal($"Extracted 10 page(s) to {vm.OutputPath}", vm.Status);

        // A reversed range, an empty item and a non-number select nothing, which surfaces as an
        // error status.
        vm.Ranges = "9-2, , x";
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal("Error: No valid pages selected for the given range.", vm.Status);
    }

    [Fact]
    public async Task Images_to_pdf_makes_one_page_per_png_or_jpg()
    {
        var vm = Harness.Open<ImagesToPdfViewModel>("docs.img2pdf");
        vm.OutputPath = Path.Combine(_dir, "images.pdf");
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal("Add at least one image.", vm.Status);

        vm.Images.Add(Harness.MakeImage(Path.Combine(_dir, "a.png"), 120, 80));
        vm.Images.Add(Harness.MakeImage(Path.Combine(_dir, "b.jpg"), 60, 90, SKEncodedImageFormat.Jpeg));
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal($"Created a 2-page PDF at {vm.OutputPath}", vm.Status);
        Assert.Equal(2, PageCount(vm.OutputPath));
    }

    [Fact]
    public async Task Ocr_reads_back_text_drawn_on_an_image()
    {
        var path = Path.Combine(_dir, "text.png");
        using (var bitmap = new SKBitmap(800, 200))
        using (var canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(SKColors.White);
            using var font = new SKFont(SKTypeface.FromFamilyName("DejaVu Sans"), 64);
            canvas.DrawText("HELLO WORLD", 30, 120, font, new SKPaint { Color = SKColors.Black });
            // The image is encoded as PNG and written before the view model reads it.
            File.WriteAllBytes(path, SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray());
        }

        var vm = Harness.Open<OcrViewModel>("docs.ocr");
        await vm.RunCommand.ExecuteAsync(null);
        // With no InputPath set, the command only reports a status.
        Assert.Equal("Please choose a valid image.", vm.Status);

        vm.InputPath = path;
        await vm.RunCommand.ExecuteAsync(null);
        Assert.Equal("Text recognised.", vm.Status);
        // Trimming keeps surrounding whitespace or line breaks in the recognised text from failing
        // the comparison.
        Assert.Equal("HELLO WORLD", vm.Output!.Trim());
    }
}
