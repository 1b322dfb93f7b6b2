/*
 * Builds the visual tree for one playback-queue row in code: a three-column grid with the queue
 * position, the trimmed title and a remove button. Its bindings resolve against the row's data
 * context, which supplies Number and Entry.Title, and the button's clicks go to
 * OnRemoveFromQueueClick. BuildHistoryItem builds a history row the same way.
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
		grid.Bind(ToolTip.TipProperty, new Binding("Entry.Title"));

		var positionText = new TextBlock
		{
			Width = 22,
			FontWeight = FontWeight.SemiBold,
			VerticalAlignment = VerticalAlignment.Center
		};
		Grid.SetColumn(positionText, 0);
		positionText.Bind(TextBlock.TextProperty, new Binding("Number"));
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
		titleText.Bind(TextBlock.TextProperty, new Binding("Entry.Title"));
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

	/// <summary>
	/// One history row: the title, or a rename box while the entry is being edited, and buttons
	/// to rename, queue and delete it.
	/// </summary>
	private Control BuildHistoryItem()
	{
		var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto,Auto") };
		grid.Bind(ToolTip.TipProperty, new Binding("Title"));

		var title = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Center };
		title.Bind(TextBlock.TextProperty, new Binding("Title"));
		title.Bind(IsVisibleProperty, new Binding("!IsEditing"));
		title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("TextPrimary"));
		grid.Children.Add(title);

		var rename = new TextBox();
		rename.Bind(TextBox.TextProperty, new Binding("Title") { Mode = BindingMode.TwoWay });
		rename.Bind(IsVisibleProperty, new Binding("IsEditing"));
		rename.KeyDown += OnRenameKeyDown;
		rename.LostFocus += OnRenameCommitted;
		grid.Children.Add(rename);

		void AddButton(int column, string tip, string icon, EventHandler<RoutedEventArgs> click)
		{
			var button = new Avalonia.Controls.Button { Background = Brushes.Transparent, BorderThickness = new Thickness(0), Padding = new Thickness(6) };
			Grid.SetColumn(button, column);
			ToolTip.SetTip(button, tip);
			var path = new Avalonia.Controls.Shapes.Path { Width = 12, Height = 12, Stretch = Stretch.Uniform, StrokeThickness = 1.6, Data = Geometry.Parse(icon) };
			path.Bind(Avalonia.Controls.Shapes.Shape.StrokeProperty, path.GetResourceObservable("TextMuted"));
			button.Content = path;
			button.Click += click;
			grid.Children.Add(button);
		}
		AddButton(1, "Rename", "M0,12 L3,12 L12,3 L9,0 L0,9 Z", OnRenameClick);
		AddButton(2, "Add to queue", "M6,0 V12 M0,6 H12", OnAddToQueueClick);
		AddButton(3, "Delete", "M0,0 L12,12 M12,0 L0,12", OnDeleteClick);
		return grid;
	}
}
