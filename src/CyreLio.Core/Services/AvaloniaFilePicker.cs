using Avalonia.Controls;
using Avalonia.Platform.Storage;

namespace CyreLio.Core.Services;

/// <summary>
/// File dialogs through the storage provider of the window that <paramref name="window"/> returns.
/// </summary>
public sealed class AvaloniaFilePicker(Func<TopLevel?> window) : IFilePicker
{
    public async Task<string?> PickOpenFileAsync(string title, IReadOnlyList<FilePickerFilter>? filters = null)
    {
        var files = await Open(title, filters, false);
        return files.Count > 0 ? files[0] : null;
    }

    public Task<IReadOnlyList<string>> PickOpenFilesAsync(string title, IReadOnlyList<FilePickerFilter>? filters = null) =>
        Open(title, filters, true);

    public async Task<string?> PickSaveFileAsync(string title, string? suggestedFileName = null, string? defaultExtension = null, IReadOnlyList<FilePickerFilter>? filters = null)
    {
        if (window()?.StorageProvider is not { } storage) return null;
        var file = await storage.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            Title = title,
            SuggestedFileName = suggestedFileName,
            DefaultExtension = defaultExtension,
            FileTypeChoices = ToTypes(filters),
        });
        return file?.TryGetLocalPath();
    }

    public async Task<string?> PickFolderAsync(string title)
    {
        if (window()?.StorageProvider is not { } storage) return null;
        var folders = await storage.OpenFolderPickerAsync(new FolderPickerOpenOptions { Title = title });
        return folders.Count > 0 ? folders[0].TryGetLocalPath() : null;
    }

    private async Task<IReadOnlyList<string>> Open(string title, IReadOnlyList<FilePickerFilter>? filters, bool many)
    {
        if (window()?.StorageProvider is not { } storage) return [];
        var files = await storage.OpenFilePickerAsync(new FilePickerOpenOptions
        {
            Title = title,
            AllowMultiple = many,
            FileTypeFilter = ToTypes(filters),
        });
        return files.Select(f => f.TryGetLocalPath()).OfType<string>().ToList();
    }

    private static List<FilePickerFileType>? ToTypes(IReadOnlyList<FilePickerFilter>? filters) =>
        filters?.Select(f => new FilePickerFileType(f.Name)
        {
            Patterns = f.Extensions.Select(e => "*." + e.TrimStart('*', '.')).ToList(),
        }).ToList();
}
