/*
 * Describes a categorized, ordered tool that creates its own view model.
 */
namespace CyreLio.Core.Tools;

public interface ITool
{
    string Id { get; }

    string CategoryId { get; }

    string Title { get; }

    string Description { get; }

    int Order { get; }

    IToolViewModel CreateViewModel();
}
