/*
 * Declares the media tools that the host lists under "audio" and "video" categories. An abstract
 * base takes the four shared services through its constructor and exposes them to subclasses.
 * Seven sealed subclasses each supply fixed metadata (id, category, title, description, order) and
 * a CreateViewModel that builds a new view model from those services. The player tool also takes
 * an IAudioHistory and passes that one instance to every player view model it creates, so the
 * history and queue outlive any single screen.
 */
using CyreLio.Core.Tools;
using CyreLio.Core.Services;
using CyreLio.Tools.Media;
using CyreLio.Tools.Media.ViewModels;

namespace CyreLio.Tools.Media.Tools
{
    /// <summary>
    /// The base does not use the services itself; it only stores them so that CreateViewModel
    /// overrides can forward them unchanged.
    /// </summary>
    internal abstract class MediaToolBase : ITool
    {
        protected MediaToolBase(IJobService jobs, IFilePicker filePicker, IExternalToolLocator locator, IProcessRunner runner)
        {
            Jobs = jobs;
            FilePicker = filePicker;
            Locator = locator;
            Runner = runner;
        }

        protected IJobService Jobs { get; }
        protected IFilePicker FilePicker { get; }
        protected IExternalToolLocator Locator { get; }
        protected IProcessRunner Runner { get; }

        /// <summary>
        /// Each Id is the CategoryId followed by a dot and a short name, for example "audio.trim"
        /// under "audio". Order numbers restart at 1 in each category: video runs 1 to 3 and audio
        /// runs 1 to 4.
        /// </summary>
        public abstract string Id { get; }
        public abstract string CategoryId { get; }
        public abstract string Title { get; }
        public abstract string Description { get; }
        public abstract int Order { get; }

        /// <summary>
        /// Each call builds a fresh view model, so screens for the same tool do not share input
        /// paths, times or status text.
        /// </summary>
        public abstract IToolViewModel CreateViewModel();
    }

    internal sealed class ConvertVideoTool : MediaToolBase
    {
        /// <summary>
        /// The short parameter names are passed straight to the base in its own order: jobs, file
        /// picker, locator, runner.
        /// </summary>
        public ConvertVideoTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r)
            : base(j, f, l, r)
        {
        }

        public override string Id => "video.convert";
        public override string CategoryId => "video";
        public override string Title => "Convert";
        public override string Description => "Convert a video to another format (FFmpeg).";
        public override int Order => 1;

        public override IToolViewModel CreateViewModel()
        {
            return new ConvertVideoViewModel(Jobs, FilePicker, Locator, Runner);
        }
    }

    internal sealed class ExtractAudioTool : MediaToolBase
    {
        public ExtractAudioTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r)
            : base(j, f, l, r)
        {
        }

        public override string Id => "video.extractaudio";
        public override string CategoryId => "video";
        public override string Title => "Extract audio";
        public override string Description => "Extract the audio track from a video (FFmpeg).";
        public override int Order => 2;

        public override IToolViewModel CreateViewModel()
        {
            return new ExtractAudioViewModel(Jobs, FilePicker, Locator, Runner);
        }
    }

    internal sealed class DownloadVideoTool : MediaToolBase
    {
        public DownloadVideoTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r)
            : base(j, f, l, r)
        {
        }

        public override string Id => "video.download";
        public override string CategoryId => "video";
        public override string Title => "Download";
        public override string Description => "Download a video from a URL (yt-dlp).";
        public override int Order => 3;

        public override IToolViewModel CreateViewModel()
        {
            return new DownloadVideoViewModel(Jobs, FilePicker, Locator, Runner);
        }
    }

    /// <summary>
    /// Trim sorts first among the audio tools because its Order is 1.
    /// </summary>
    internal sealed class TrimAudioTool : MediaToolBase
    {
        public TrimAudioTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r)
            : base(j, f, l, r)
        {
        }

        public override string Id => "audio.trim";
        public override string CategoryId => "audio";
        public override string Title => "Trim";
        public override string Description => "Trim an audio file between two timestamps (FFmpeg).";
        public override int Order => 1;

        public override IToolViewModel CreateViewModel()
        {
            return new TrimAudioViewModel(Jobs, FilePicker, Locator, Runner);
        }
    }

    internal sealed class ConvertAudioTool : MediaToolBase
    {
        public ConvertAudioTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r)
            : base(j, f, l, r)
        {
        }

        public override string Id => "audio.convert";
        public override string CategoryId => "audio";
        public override string Title => "Convert";
        public override string Description => "Convert an audio file to another format (FFmpeg).";
        public override int Order => 2;

        public override IToolViewModel CreateViewModel()
        {
            return new ConvertAudioViewModel(Jobs, FilePicker, Locator, Runner);
        }
    }

    internal sealed class AudioDownloadTool : MediaToolBase
    {
        public AudioDownloadTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r)
            : base(j, f, l, r)
        {
        }

        public override string Id => "audio.download";
        public override string CategoryId => "audio";
        public override string Title => "Download";
        public override string Description => "Download an MP3 safely by URL or song name (yt-dlp).";
        public override int Order => 3;

        public override IToolViewModel CreateViewModel()
        {
            return new AudioDownloadViewModel(Jobs, FilePicker, Locator, Runner);
        }
    }

    internal sealed class AudioPlayerTool : MediaToolBase
    {
        /// <summary>
        /// One history instance is held for the life of this tool object, and every player view
        /// model receives that same instance.
        /// </summary>
        private readonly IAudioHistory _history;

        public AudioPlayerTool(IJobService j, IFilePicker f, IExternalToolLocator l, IProcessRunner r,
            IAudioHistory history)
            : base(j, f, l, r)
        {
            _history = history;
        }

        public override string Id => "audio.player";
        public override string CategoryId => "audio";
        public override string Title => "Player";
        public override string Description => "Search a song, download the best audio into memory, and play it in-app.";
        public override int Order => 4;

        public override IToolViewModel CreateViewModel()
        {
            // The player view model is the only one that receives a fifth argument, the shared
            // history.
            return new AudioPlayerViewModel(Jobs, FilePicker, Locator, Runner, _history);
        }
    }
}
