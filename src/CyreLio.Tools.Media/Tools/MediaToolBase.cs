/*
 * Registers six media tools (three in the video category and three in the audio category) on top
 * of a shared abstract base that keeps four injected services. Each tool only supplies fixed
 * catalog text and a factory method. The factory builds that tool's view model and passes it the
 * same four services the tool was constructed with. Nothing else happens in these classes: the
 * work itself lives in the view models.
 */
using CyreLio.Core.Services;
using CyreLio.Core.Tools;
using CyreLio.Tools.Media.ViewModels;

namespace CyreLio.Tools.Media.Tools;

/// <summary>Base class for the concrete media tools — holds the shared services.</summary>
internal abstract class MediaToolBase : ITool
{
    /// <summary>
    /// The services are stored exactly as given, with no null checks here, so any null passed in
    /// only surfaces later inside a view model.
    /// </summary>
    protected MediaToolBase(IJobService jobs, IFilePicker filePicker, IExternalToolLocator locator, IProcessRunner runner)
    {
        Jobs = jobs;
        FilePicker = filePicker;
        Locator = locator;
        Runner = runner;
    }

    /// <summary>
    /// These are get-only and set once in the constructor, so a tool instance hands the same
    /// service objects to every view model it creates.
    /// </summary>
    protected IJobService Jobs { get; }
    protected IFilePicker FilePicker { get; }
    protected IExternalToolLocator Locator { get; }
    protected IProcessRunner Runner { get; }

    public abstract string Id { get; }
    public abstract string CategoryId { get; }
    public abstract string Title { get; }
    public abstract string Description { get; }
    /// <summary>
    /// Values here restart at 1 within each category: video uses 1 to 3 and audio uses 1 to 3, so
    /// two tools from different categories share each number.
    /// </summary>
    public abstract int Order { get; }
    public abstract IToolViewModel CreateViewModel();
}

internal sealed class ConvertVideoTool : MediaToolBase
{
    /// <summary>
    /// The short parameters are forwarded in the base constructor's order (jobs, picker, locator,
    /// runner). Because all four have distinct interface types, a swapped argument fails to
    /// compile.
    /// </summary>
    public ConvertVideoTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r) : base(j, f, l, r) { }
    /// <summary>
    /// Ids take the form category.action, and the prefix matches CategoryId. For example,
    /// "video.convert" belongs to "video".
    /// </summary>
    public override string Id => "video.convert";
    public override string CategoryId => "video";
    public override string Title => "Convert";
    public override string Description => "Convert a video to another format (FFmpeg).";
    public override int Order => 1;
    /// <summary>
    /// A new view model is built on every call, so two opened instances of this tool keep separate
    /// state and share only the services.
    /// </summary>
    public override IToolViewModel CreateViewModel() =>
        new ConvertVideoViewModel(Jobs, FilePicker, Locator, Runner);
}

internal sealed class ExtractAudioTool : MediaToolBase
{
    public ExtractAudioTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r) : base(j, f, l, r) { }
    public override string Id => "video.extractaudio";
    public override string CategoryId => "video";
    public override string Title => "Extract audio";
    public override string Description => "Extract the audio track from a video (FFmpeg).";
    public override int Order => 2;
    public override IToolViewModel CreateViewModel() =>
        new ExtractAudioViewModel(Jobs, FilePicker, Locator, Runner);
}

internal sealed class DownloadVideoTool : MediaToolBase
{
    public DownloadVideoTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r) : base(j, f, l, r) { }
    public override string Id => "video.download";
    public override string CategoryId => "video";
    public override string Title => "Download";
    public override string Description => "Download a video from a URL (yt-dlp).";
    public override int Order => 3;
    public override IToolViewModel CreateViewModel() =>
        new DownloadVideoViewModel(Jobs, FilePicker, Locator, Runner);
}

internal sealed class TrimAudioTool : MediaToolBase
{
    public TrimAudioTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r) : base(j, f, l, r) { }
    /// <summary>
    /// Audio numbering starts again at 1, so this tool ranks first within the audio category even
    /// though ConvertVideoTool also uses 1.
    /// </summary>
    public override string Id => "audio.trim";
    public override string CategoryId => "audio";
    public override string Title => "Trim";
    public override string Description => "Trim an audio file between two timestamps (FFmpeg).";
    public override int Order => 1;
    public override IToolViewModel CreateViewModel() =>
        new TrimAudioViewModel(Jobs, FilePicker, Locator, Runner);
}

internal sealed class ConvertAudioTool : MediaToolBase
{
    public ConvertAudioTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r) : base(j, f, l, r) { }
    public override string Id => "audio.convert";
    public override string CategoryId => "audio";
    public override string Title => "Convert";
    public override string Description => "Convert an audio file to another format (FFmpeg).";
    public override int Order => 2;
    public override IToolViewModel CreateViewModel() =>
        new ConvertAudioViewModel(Jobs, FilePicker, Locator, Runner);
}

internal sealed class AudioDownloadTool : MediaToolBase
{
    public AudioDownloadTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r) : base(j, f, l, r) { }
    public override string Id => "audio.download";
    public override string CategoryId => "audio";
    public override string Title => "Download";
    public override string Description => "Download an MP3 safely by URL or song name (yt-dlp).";
    public override int Order => 3;
    /// <summary>
    /// This follows the same pattern as DownloadVideoTool; only the Id, category, text and view
    /// model type differ.
    /// </summary>
    public override IToolViewModel CreateViewModel() =>
        new AudioDownloadViewModel(Jobs, FilePicker, Locator, Runner);
}
