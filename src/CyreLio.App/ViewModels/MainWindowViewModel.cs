using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CyreLio.Core.Services;
using CyreLio.Core.Tools;

namespace CyreLio.App.ViewModels;

/// <summary>
/// The shell: categories, the selected category's tools and the selected tool's page.
/// </summary>
public sealed partial class MainWindowViewModel : ObservableObject
{
    private readonly IToolRegistry _registry;

    [ObservableProperty] private ToolCategory? _selectedCategory;
    [ObservableProperty] private IReadOnlyList<ITool> _tools = [];
    [ObservableProperty] private ITool? _selectedTool;
    [ObservableProperty] private IToolViewModel? _currentPage;

    public MainWindowViewModel(IToolRegistry registry, JobService jobs)
    {
        _registry = registry;
        Jobs = jobs;
        SelectedCategory = registry.Categories.FirstOrDefault();
    }

    public IReadOnlyList<ToolCategory> Categories => _registry.Categories;

    public JobService Jobs { get; }

    partial void OnSelectedCategoryChanged(ToolCategory? value)
    {
        Tools = value is null ? [] : _registry.GetTools(value.Id);
        SelectedTool = Tools.FirstOrDefault();
    }

    partial void OnSelectedToolChanged(ITool? value) => CurrentPage = value?.CreateViewModel();

    [RelayCommand]
    private void Cancel() => Jobs.Cancel();
}
