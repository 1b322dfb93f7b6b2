/*
 * Declares asynchronous dialogs for picking one file or several to open, a save path or a folder;
 * all but the folder picker accept optional FilePickerFilter lists.
 */
namespace CyreLio.Core.Services;

/// <summary>File/folder picker + save dialog.</summary>
public interface IFilePicker
{
    Task<string?> PickOpenFileAsync(string title, IReadOnlyList<FilePickerFilter>? filters = null);

    Task<IReadOnlyList<string>> PickOpenFilesAsync(string title, IReadOnlyList<FilePickerFilter>? filters = null);

    Task<string?> PickSaveFileAsync(string title, string? suggestedFileName = null, string? defaultExtension = null, IReadOnlyList<FilePickerFilter>? filters = null);

    Task<string?> PickFolderAsync(string title);
}

/// <summary>
/// Pairs a display name with the file extensions it admits.
/// </summary>
public sealed record FilePickerFilter(string Name, IReadOnlyList<string> Extensions);
