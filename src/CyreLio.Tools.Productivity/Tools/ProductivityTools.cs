/*
 * Defines three productivity tools that each expose a fixed id, category, title, description and
 * order. Each tool keeps its constructor-injected services only to pass them into a fresh view
 * model whenever CreateViewModel is called.
 */
using CyreLio.Core.Services;
using CyreLio.Core.Tools;
using CyreLio.Tools.Productivity.Services;
using CyreLio.Tools.Productivity.ViewModels;

namespace CyreLio.Tools.Productivity.Tools;

internal sealed class ClipboardManagerTool : ITool
{
    private readonly ClipboardStore _store;
    private readonly IClipboardService _clipboard;
    /// <summary>
    /// The same store instance goes to every view model built here, so all of them share one
    /// history.
    /// </summary>
    public ClipboardManagerTool(ClipboardStore store, IClipboardService clipboard) { _store = store; _clipboard = clipboard; }

    public string Id => "productivity.clipboard";
    public string CategoryId => "productivity";
    public string Title => "Clipboard";
    public string Description => "Searchable, pinnable clipboard history.";
    /// <summary>
    /// Order values 1, 2 and 3 are distinct across the three tools in the "productivity" category.
    /// </summary>
    public int Order => 1;
    /// <summary>
    /// Each call builds a new view model, so history persists through the shared store while
    /// view-model state does not.
    /// </summary>
    public IToolViewModel CreateViewModel() => new ClipboardManagerViewModel(_store, _clipboard);
}

internal sealed class PrivacyWipeTool : ITool
{
    private readonly IJobService _jobs;
    private readonly IFilePicker _filePicker;
    public PrivacyWipeTool(IJobService jobs, IFilePicker filePicker) { _jobs = jobs; _filePicker = filePicker; }

    public string Id => "productivity.privacywipe";
    public string CategoryId => "productivity";
    public string Title => "Privacy wipe";
    public string Description => "Strip metadata from images, Office docs and PDFs.";
    public int Order => 2;
    /// <summary>
    /// The job service and file picker held by the tool are passed on unchanged.
    /// </summary>
    public IToolViewModel CreateViewModel() => new PrivacyWipeViewModel(_jobs, _filePicker);
}

internal sealed class ShareTool : ITool
{
    private readonly IJobService _jobs;
    private readonly IFilePicker _filePicker;
    public ShareTool(IJobService jobs, IFilePicker filePicker) { _jobs = jobs; _filePicker = filePicker; }

    public string Id => "productivity.share";
    public string CategoryId => "productivity";
    public string Title => "Bundle & share";
    public string Description => "Zip files and share them over local Wi-Fi via QR.";
    public int Order => 3;
    /// <summary>
    /// Same wiring as the privacy tool, but the view model owns a local share that must be
    /// disposed.
    /// </summary>
    public IToolViewModel CreateViewModel() => new ShareViewModel(_jobs, _filePicker);
}
