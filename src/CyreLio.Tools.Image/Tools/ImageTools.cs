/*
 * Seven ITool classes describe the image tools, all under category "image" with ids prefixed
 * "image.". Each receives the job service and file picker through its constructor and keeps them
 * only to pass to a matching view model. Order values run from 1 to 7 in the order the classes
 * appear. CreateViewModel builds a new view model on every call, so view models made by one tool
 * share the two services but none of their own fields.
 */
using CyreLio.Core.Services;
using CyreLio.Core.Tools;
using CyreLio.Tools.Image.ViewModels;

namespace CyreLio.Tools.Image.Tools;

public sealed partial class ResizeImageTool : ITool
{
    /// <summary>
    /// Held only so CreateViewModel can pass it on; no other member of the class reads it.
    /// </summary>
    private readonly IJobService _jobs;
    private readonly IFilePicker _filePicker;
    public ResizeImageTool(IJobService jobs, IFilePicker filePicker) { _jobs = jobs; _filePicker = filePicker; }

    /// <summary>
    /// Fixed identifier, kept separate from Title so the displayed text can change without changing
    /// the id.
    /// </summary>
    public string Id => "image.resize";
    public string CategoryId => "image";
    public string Title => "Resize";
    public string Description => "Resize an image to new dimensions.";
    /// <summary>
    /// Position among the seven image tools; the other classes use 2 through 7.
    /// </summary>
    public int Order => 1;
    /// <summary>
    /// Returns a fresh instance each time, so settings typed into one view model are not seen by a
    /// later one.
    /// </summary>
    public IToolViewModel CreateViewModel() => new ResizeImageViewModel(_jobs, _filePicker);
}

public sealed partial class CropImageTool : ITool
{
    private readonly IJobService _jobs;
    private readonly IFilePicker _filePicker;
    public CropImageTool(IJobService jobs, IFilePicker filePicker) { _jobs = jobs; _filePicker = filePicker; }

    public string Id => "image.crop";
    public string CategoryId => "image";
    public string Title => "Crop";
    public string Description => "Crop a rectangular region from an image.";
    public int Order => 2;
    /// <summary>
    /// Same pattern as Resize: the stored services go straight into a new crop view model.
    /// </summary>
    public IToolViewModel CreateViewModel() => new CropImageViewModel(_jobs, _filePicker);
}

public sealed partial class ConvertImageTool : ITool
{
    private readonly IJobService _jobs;
    private readonly IFilePicker _filePicker;
    public ConvertImageTool(IJobService jobs, IFilePicker filePicker) { _jobs = jobs; _filePicker = filePicker; }

    public string Id => "image.convert";
    public string CategoryId => "image";
    public string Title => "Convert";
    public string Description => "Convert an image to another format.";
    public int Order => 3;
    public IToolViewModel CreateViewModel() => new ConvertImageViewModel(_jobs, _filePicker);
}

public sealed partial class CompressImageTool : ITool
{
    private readonly IJobService _jobs;
    private readonly IFilePicker _filePicker;
    public CompressImageTool(IJobService jobs, IFilePicker filePicker) { _jobs = jobs; _filePicker = filePicker; }

    public string Id => "image.compress";
    public string CategoryId => "image";
    public string Title => "Compress";
    public string Description => "Reduce file size with quality control.";
    public int Order => 4;
    public IToolViewModel CreateViewModel() => new CompressImageViewModel(_jobs, _filePicker);
}

public sealed partial class RotateFlipImageTool : ITool
{
    private readonly IJobService _jobs;
    private readonly IFilePicker _filePicker;
    public RotateFlipImageTool(IJobService jobs, IFilePicker filePicker) { _jobs = jobs; _filePicker = filePicker; }

    /// <summary>
    /// The id keeps only "rotate" even though the tool also flips.
    /// </summary>
    public string Id => "image.rotate";
    public string CategoryId => "image";
    public string Title => "Rotate / Flip";
    public string Description => "Rotate and flip an image.";
    public int Order => 5;
    public IToolViewModel CreateViewModel() => new RotateFlipImageViewModel(_jobs, _filePicker);
}

public sealed partial class WatermarkImageTool : ITool
{
    private readonly IJobService _jobs;
    private readonly IFilePicker _filePicker;
    public WatermarkImageTool(IJobService jobs, IFilePicker filePicker) { _jobs = jobs; _filePicker = filePicker; }

    public string Id => "image.watermark";
    public string CategoryId => "image";
    public string Title => "Watermark";
    public string Description => "Apply a text watermark.";
    public int Order => 6;
    public IToolViewModel CreateViewModel() => new WatermarkImageViewModel(_jobs, _filePicker);
}

public sealed partial class ScrubMetadataImageTool : ITool
{
    private readonly IJobService _jobs;
    private readonly IFilePicker _filePicker;
    public ScrubMetadataImageTool(IJobService jobs, IFilePicker filePicker) { _jobs = jobs; _filePicker = filePicker; }

    /// <summary>
    /// The id uses "scrub" while Title reads "Clean metadata"; code that looks tools up must use
    /// the id.
    /// </summary>
    public string Id => "image.scrub";
    public string CategoryId => "image";
    public string Title => "Clean metadata";
    public string Description => "Remove EXIF/GPS metadata for privacy.";
    public int Order => 7;
    /// <summary>
    /// The view model's name drops "Image", unlike the other six tools.
    /// </summary>
    public IToolViewModel CreateViewModel() => new ScrubMetadataViewModel(_jobs, _filePicker);
}
