namespace CyreLio.Core.Tools;

/// <summary>Marker for the view model a tool's page binds to.</summary>
public interface IToolViewModel
{
}
