/*
 * Collects files, packs them into one ZIP at a user-chosen path and reports its size against a
 * megabyte target. It then shares that ZIP, or a lone file, through a local share that supplies a
 * URL and QR image. ZipPath links the steps: it is set only after an archive is written and reset
 * whenever files change. Without it, StartShare falls back to a single file or refuses. Dispose
 * releases the share.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;
using CyreLio.Tools.Productivity.Services;

namespace CyreLio.Tools.Productivity.ViewModels;

/// <summary>Bundles several files into one ZIP and shares it over the local network via QR.</summary>
public sealed partial class ShareViewModel : ToolViewModelBase, IDisposable
{
    private readonly LocalFileShare _share = new();

    public ShareViewModel(IJobService jobs, IFilePicker filePicker) : base(jobs, filePicker) { }

    public ObservableCollection<string> Files { get; } = new();
    [ObservableProperty] private string? _zipPath;
    /// <summary>
    /// Only changes the status message after zipping; nothing is blocked when it is exceeded.
    /// </summary>
    [ObservableProperty] private int _targetSizeMb = 25;

    [ObservableProperty] private byte[]? _qrPng;
    [ObservableProperty] private string? _shareUrl;
    [ObservableProperty] private bool _isSharing;

    [RelayCommand] private async Task AddFilesAsync()
    {
        // An added file drops the ZIP path, so a later share cannot send an archive without it.
        foreach (var f in await FilePicker.PickOpenFilesAsync("Select files to bundle", null))
        {
            Files.Add(f);
            ZipPath = null;
        }
    }

    [RelayCommand] private void Clear() { Files.Clear(); ZipPath = null; }

    [RelayCommand] private async Task CreateZipAsync()
    {
        if (Files.Count == 0) { Status = "Add at least one file."; return; }
        var output = await FilePicker.PickSaveFileAsync("Save ZIP", "bundle.zip", "zip", new[] { new FilePickerFilter("ZIP archive", new[] { "zip" }) });
        if (output is null) return;

        try
        {
            long size = 0;
            // A snapshot, so the background work sees a fixed file list even if Files changes
            // meanwhile.
            var files = Files.ToList();
            await Jobs.RunAsync("Creating ZIP", async (progress, ct) =>
            {
                progress.Report(0.2);
                // The token only stops the task from starting; once CreateZip runs it is not
                // checked.
                size = await Task.Run(() => FileBundler.CreateZip(files, output, System.IO.Compression.CompressionLevel.Optimal), ct);
                progress.Report(1);
            });
            // Reached only if the job finished without throwing, so a failed or cancelled ZIP
            // never becomes the share target.
            ZipPath = output;
            // 26,214,400 bytes is exactly 25.0 MB and fits a 25 MB target; one byte more still
            // displays 25.0 but is reported as over.
            double mb = size / 1024.0 / 1024.0;
            Status = mb <= TargetSizeMb
                ? $"ZIP is {mb:0.0} MB — fits the {TargetSizeMb} MB limit."
                : $"ZIP is {mb:0.0} MB — over the {TargetSizeMb} MB limit. Try compressing images first or removing items.";
        }
        catch (OperationCanceledException) { Status = "Cancelled."; }
        catch (Exception ex) { Status = "Error: " + ex.Message; }
    }

    [RelayCommand] private void StartShare()
    {
        // An existing ZIP wins; otherwise exactly one added file is shared as is, and two or more
        // files without a ZIP give null.
        var target = ZipPath is not null && File.Exists(ZipPath) ? ZipPath : Files.Count == 1 ? Files[0] : null;
        if (target is null || !File.Exists(target))
        {
            Status = "Create a ZIP first, or add a single file to share.";
            return;
        }
        try
        {
            _share.Start(target);
            // The QR image and URL are read only after Start succeeds.
            QrPng = _share.QrPng;
            ShareUrl = _share.Url;
            IsSharing = true;
            Status = "Sharing on your local network. Scan the QR code from a phone on the same Wi-Fi.";
        }
        catch (Exception ex) { Status = "Could not start sharing: " + ex.Message; }
    }

    [RelayCommand] private void StopShare()
    {
        // Clears the shown state even if no share was running.
        _share.Stop();
        QrPng = null;
        ShareUrl = null;
        IsSharing = false;
        Status = "Sharing stopped.";
    }

    public void Dispose() => _share.Dispose();
}
