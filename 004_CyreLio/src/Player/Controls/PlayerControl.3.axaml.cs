/*
 * Builds the visual tree for one playback-queue row in code: a three-column grid with the queue
 * position, the trimmed title and a remove button. Its bindings resolve against the row's data
 * context, which supplies QueuePosition and Episode.Title, and the button's clicks go to
 * OnRemoveFromQueueClick.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;

namespace CyreLio.Player.Controls;

public partial class PlayerControl : UserControl
{
	private Control BuildQueueItemTemplate()
	{
		// The star middle column takes whatever width is left, so the position and the button keep
		// their natural size.
		var grid = new Grid
		{
			ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto")
		};
		// The full title goes on the whole row, because the title text may be cut off.
		grid.Bind(ToolTip.TipProperty, new Binding("Episode.Title"));

		var positionText = new TextBlock
		{
			Width = 22,
			FontWeight = FontWeight.SemiBold,
			VerticalAlignment = VerticalAlignment.Center
		};
		Grid.SetColumn(positionText, 0);
		positionText.Bind(TextBlock.TextProperty, new Binding("QueuePosition"));
		// A resource observable updates the brush whenever the TextMuted resource changes.
		positionText.Bind(TextBlock.ForegroundProperty, positionText.GetResourceObservable("TextMuted"));
		grid.Children.Add(positionText);

		var titleText = new TextBlock
		{
			TextTrimming = TextTrimming.CharacterEllipsis,
			VerticalAlignment = VerticalAlignment.Center
		};
		Grid.SetColumn(titleText, 1);
		// The ellipsis appears only because the star column limits this block's width.
		titleText.Bind(TextBlock.TextProperty, new Binding("Episode.Title"));
		titleText.Bind(TextBlock.ForegroundProperty, titleText.GetResourceObservable("TextPrimary"));
		grid.Children.Add(titleText);

		var removeButton = new Avalonia.Controls.Button
		{
			Background = Brushes.Transparent,
			BorderThickness = new Thickness(0),
			Padding = new Thickness(6)
		};
		Grid.SetColumn(removeButton, 2);
		removeButton.AddHandler(Avalonia.Controls.Button.ClickEvent, OnRemoveFromQueueClick, RoutingStrategies.Direct | RoutingStrategies.Bubble);
		ToolTip.SetTip(removeButton, "Remove from queue");

		// The two diagonal strokes across the 11×11 box form the cross.
		var removeIcon = new Avalonia.Controls.Shapes.Path
		{
			Width = 11,
			Height = 11,
			Stretch = Stretch.Uniform,
			StrokeThickness = 1.6,
			Data = Geometry.Parse("M0,0 L11,11 M11,0 L0,11")
		};
		removeIcon.Bind(Avalonia.Controls.Shapes.Shape.StrokeProperty, removeIcon.GetResourceObservable("TextMuted"));
		removeButton.Content = removeIcon;
		grid.Children.Add(removeButton);

		return grid;
	}
}
