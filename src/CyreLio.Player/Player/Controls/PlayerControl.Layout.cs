/*
 * Builds the whole player screen in code and connects two input handlers to the view model. Styles
 * and theme brushes come first, then each section, bound by property name to the DataContext,
 * placed in a two-column grid. Enter in the search box starts the view model's search through
 * RunSafelyAsync, which awaits, times and logs it and passes failures to the error reporters.
 */
using System;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Threading;
using CyreLio.Core.Framework;
using CyreLio.Core.Framework.Services;
using CyreLio.Tools.Media;
using CyreLio.Tools.Media.ViewModels;
using Path = Avalonia.Controls.Shapes.Path;

namespace CyreLio.Player.Controls;

public partial class PlayerControl : UserControl
{
    private AppLogger? Logger => ViewModel?.Logger;

    /// <summary>
    /// Named controls go into a local NameScope, which is attached and completed only after Content
    /// is set, so name lookups work once construction ends.
    /// </summary>
    private void InitializeComponent()
    {
        var nameScope = new NameScope();
        // The bitmap decodes the icon when it is made, so the asset stream closes with this method.
        using var icon = AssetLoader.Open(new Uri("avares://CyreLio.Player/Assets/icon.png"));

        Resources = new ResourceDictionary
        {
            MergedDictionaries = { CreateSharedResources() }
        };

        Styles.Add(new Style(x => x.OfType<Border>().Class("card"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, new DynamicResourceExtension("CardBg")),
                new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("CardBorder")),
                new Setter(Border.BorderThicknessProperty, new Thickness(1)),
                new Setter(Border.CornerRadiusProperty, new CornerRadius(16)),
                new Setter(Border.BoxShadowProperty, BoxShadows.Parse("0 8 24 0 #12000000")),
            }
        });
        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("h2"))
        {
            Setters =
            {
                new Setter(TextBlock.FontSizeProperty, 16.0),
                new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("TextPrimary")),
            }
        });
        Styles.Add(new Style(x => x.OfType<Button>().Class("circle"))
        {
            Setters =
            {
                new Setter(Layoutable.WidthProperty, 52.0),
                new Setter(Layoutable.HeightProperty, 52.0),
                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(26)),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Center),
                new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center),
            }
        });
        Styles.Add(new Style(x => x.OfType<Button>().Class("circle").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
        {
            Setters =
            {
                new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("MediaBtnBg")),
                new Setter(ContentPresenter.CornerRadiusProperty, new CornerRadius(26)),
            }
        });
        Styles.Add(new Style(x => x.OfType<Button>().Class("primary"))
        {
            Setters =
            {
                new Setter(Layoutable.WidthProperty, 66.0),
                new Setter(Layoutable.HeightProperty, 66.0),
                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(33)),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Center),
                new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center),
            }
        });
        Styles.Add(new Style(x => x.OfType<Button>().Class("primary").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
        {
            Setters =
            {
                new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("AccentGradient")),
                new Setter(ContentPresenter.CornerRadiusProperty, new CornerRadius(33)),
            }
        });
        Styles.Add(new Style(x => x.OfType<ToggleButton>().Class("chev"))
        {
            Setters =
            {
                new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(6)),
                new Setter(Layoutable.WidthProperty, 30.0),
                new Setter(Layoutable.HeightProperty, 30.0),
                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(15)),
            }
        });
        Styles.Add(new Style(x => x.OfType<ListBox>().Descendant().OfType<ScrollBar>().Class(":vertical"))
        {
            Setters =
            {
                new Setter(Layoutable.WidthProperty, 8.0),
                new Setter(Layoutable.MinWidthProperty, 8.0),
            }
        });

        var seekSlider = new Slider
        {
            Name = "SeekSlider",
            Minimum = 0,
            [!RangeBase.MaximumProperty] = new Binding("DurationSeconds"),
            [!RangeBase.ValueProperty] = new Binding("PositionSeconds") { Mode = BindingMode.TwoWay },
            Margin = new Thickness(0, 6, 0, 0),
            [!InputElement.IsEnabledProperty] = new Binding("HasMedia"),
        };
        nameScope.Register("SeekSlider", seekSlider);
        SeekSlider = seekSlider;

        var volumeSlider = new Slider
        {
            Name = "VolumeSlider",
            Width = 96,
            Minimum = 0,
            Maximum = 1,
            [!RangeBase.ValueProperty] = new Binding("Volume") { Mode = BindingMode.TwoWay },
            VerticalAlignment = VerticalAlignment.Center,
        };
        nameScope.Register("VolumeSlider", volumeSlider);

        var infoToggle = new ToggleButton
        {
            [Grid.ColumnProperty] = 2,
            Classes = { "chev" },
            Name = "InfoToggle",
            IsChecked = true,
            Content = CreateChevron(),
        };
        nameScope.Register("InfoToggle", infoToggle);

        var historyToggle = new ToggleButton
        {
            [Grid.ColumnProperty] = 2,
            Classes = { "chev" },
            Name = "HistToggle",
            IsChecked = true,
            Content = CreateChevron(),
        };
        nameScope.Register("HistToggle", historyToggle);

        var queueToggle = new ToggleButton
        {
            [Grid.ColumnProperty] = 2,
            Classes = { "chev" },
            Name = "QueueToggle",
            IsChecked = true,
            Content = CreateChevron(),
        };
        nameScope.Register("QueueToggle", queueToggle);

        var nowPlayingCard = new Border
        {
            CornerRadius = new CornerRadius(14),
            Padding = new Thickness(18),
            [!Border.BackgroundProperty] = new DynamicResourceExtension("NowPlayingBg"),
            Child = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*"),
                Children =
                {
                    new Panel
                    {
                        [Grid.ColumnProperty] = 0,
                        Width = 128,
                        Height = 128,
                        Margin = new Thickness(0, 0, 18, 0),
                        Children =
                        {
                            new Border
                            {
                                Width = 112,
                                Height = 112,
                                CornerRadius = new CornerRadius(56),
                                ClipToBounds = true,
                                HorizontalAlignment = HorizontalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Center,
                                BoxShadow = BoxShadows.Parse("0 10 26 0 #332E90FA"),
                                Background = new ImageBrush
                                {
                                    Source = new Bitmap(icon),
                                    Stretch = Stretch.UniformToFill,
                                },
                            },
                        },
                    },
                    new StackPanel
                    {
                        [Grid.ColumnProperty] = 1,
                        Spacing = 6,
                        VerticalAlignment = VerticalAlignment.Center,
                        Children =
                        {
                            new Panel
                            {
                                Height = 26,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Children =
                                {
                                    new Border
                                    {
                                        [!Border.BackgroundProperty] = new DynamicResourceExtension("ChipBg"),
                                        CornerRadius = new CornerRadius(10),
                                        Padding = new Thickness(10, 4, 10, 4),
                                        VerticalAlignment = VerticalAlignment.Center,
                                        [!Visual.IsVisibleProperty] = new Binding("IsPlaying"),
                                        Child = new StackPanel
                                        {
                                            Orientation = Orientation.Horizontal,
                                            Spacing = 6,
                                            Children =
                                            {
                                                new Path
                                                {
                                                    Width = 12,
                                                    Height = 12,
                                                    Stretch = Stretch.Uniform,
                                                    [!Path.FillProperty] = new DynamicResourceExtension("ChipFg"),
                                                    Data = Geometry.Parse("M1,8 H3 V13 H1 Z M6,3 H8 V13 H6 Z M11,6 H13 V13 H11 Z"),
                                                },
                                                new TextBlock
                                                {
                                                    Text = "Now Playing",
                                                    [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("ChipFg"),
                                                    FontSize = 12,
                                                    FontWeight = FontWeight.SemiBold,
                                                },
                                            },
                                        },
                                    },
                                },
                            },
                            new TextBlock
                            {
                                [!TextBlock.TextProperty] = new Binding("NowPlayingTitle") { FallbackValue = "Nothing playing" },
                                FontSize = 24,
                                FontWeight = FontWeight.Bold,
                                [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("TextPrimary"),
                                TextTrimming = TextTrimming.CharacterEllipsis,
                                [!ToolTip.TipProperty] = new Binding("NowPlayingTitle"),
                            },
                            new TextBlock
                            {
                                [!TextBlock.TextProperty] = new Binding("NowPlayingSubtitle") { FallbackValue = "Search a song to begin" },
                                FontSize = 14,
                                [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("TextMuted"),
                                TextTrimming = TextTrimming.CharacterEllipsis,
                            },
                            seekSlider,
                            new Grid
                            {
                                ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                                Children =
                                {
                                    new TextBlock
                                    {
                                        [Grid.ColumnProperty] = 0,
                                        [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("TextMuted"),
                                        FontSize = 12,
                                        Inlines = new InlineCollection
                                        {
                                            new Run { [!Run.TextProperty] = new Binding("PositionText") },
                                            new Run("  /  "),
                                            new Run { [!Run.TextProperty] = new Binding("DurationText") },
                                        },
                                    },
                                    new StackPanel
                                    {
                                        [Grid.ColumnProperty] = 2,
                                        Orientation = Orientation.Horizontal,
                                        Spacing = 8,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        Children =
                                        {
                                            new Path
                                            {
                                                Width = 16,
                                                Height = 16,
                                                Stretch = Stretch.Uniform,
                                                [!Path.FillProperty] = new DynamicResourceExtension("TextMuted"),
                                                Data = Geometry.Parse("M3,6 L6,6 L10,2 L10,14 L6,10 L3,10 Z M12,5 A4,4 0 0 1 12,11"),
                                            },
                                            volumeSlider,
                                        },
                                    },
                                },
                            },
                        },
                    },
                },
            },
        };

        var transportBar = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 14,
            HorizontalAlignment = HorizontalAlignment.Center,
            Children =
            {
                new Button
                {
                    Classes = { "circle" },
                    [!Button.CommandProperty] = new Binding("PreviousCommand"),
                    [ToolTip.TipProperty] = "Previous",
                    Content = new Path
                    {
                        Width = 20,
                        Height = 16,
                        Stretch = Stretch.Uniform,
                        [!Path.FillProperty] = new DynamicResourceExtension("MediaBtnFg"),
                        Data = Geometry.Parse("M0,0 H2 V12 H0 Z M11,0 L3,6 L11,12 Z"),
                    },
                },
                new Button
                {
                    Classes = { "primary" },
                    [!Button.CommandProperty] = new Binding("PlayPauseCommand"),
                    [ToolTip.TipProperty] = "Play / Pause",
                    Content = new Panel
                    {
                        Children =
                        {
                            new Path
                            {
                                [!Visual.IsVisibleProperty] = new Binding("!IsPlaying"),
                                Width = 22,
                                Height = 22,
                                Stretch = Stretch.Uniform,
                                Fill = Brushes.White,
                                Data = Geometry.Parse("M0,0 L12,7 L0,14 Z"),
                            },
                            new Path
                            {
                                [!Visual.IsVisibleProperty] = new Binding("IsPlaying"),
                                Width = 20,
                                Height = 22,
                                Stretch = Stretch.Uniform,
                                Fill = Brushes.White,
                                Data = Geometry.Parse("M0,0 H4 V14 H0 Z M8,0 H12 V14 H8 Z"),
                            },
                        },
                    },
                },
                new Button
                {
                    Classes = { "circle" },
                    [!Button.CommandProperty] = new Binding("NextCommand"),
                    [ToolTip.TipProperty] = "Next",
                    Content = new Path
                    {
                        Width = 20,
                        Height = 16,
                        Stretch = Stretch.Uniform,
                        [!Path.FillProperty] = new DynamicResourceExtension("MediaBtnFg"),
                        Data = Geometry.Parse("M0,0 L8,6 L0,12 Z M9,0 H11 V12 H9 Z"),
                    },
                },
                new Button
                {
                    Classes = { "circle" },
                    [!Button.CommandProperty] = new Binding("StopCommand"),
                    [ToolTip.TipProperty] = "Stop",
                    Content = new Path
                    {
                        Width = 16,
                        Height = 16,
                        Stretch = Stretch.Uniform,
                        [!Path.FillProperty] = new DynamicResourceExtension("MediaBtnFg"),
                        Data = Geometry.Parse("M0,0 H12 V12 H0 Z"),
                    },
                },
            },
        };

        var searchBox = new TextBox
        {
            [Grid.ColumnProperty] = 1,
            [!TextBox.TextProperty] = new Binding("SearchText"),
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(0),
            VerticalAlignment = VerticalAlignment.Center,
            PlaceholderText = "Search or type a song name...",
        };
        searchBox.KeyDown += OnSearchKeyDown;

        var searchBar = new Border
        {
            [!Border.BackgroundProperty] = new DynamicResourceExtension("SearchBg"),
            [!Border.BorderBrushProperty] = new DynamicResourceExtension("CardBorder"),
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(12),
            Padding = new Thickness(12, 4, 12, 4),
            Child = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto,Auto"),
                Children =
                {
                    new Path
                    {
                        [Grid.ColumnProperty] = 0,
                        Width = 16,
                        Height = 16,
                        Stretch = Stretch.Uniform,
                        Margin = new Thickness(0, 0, 8, 0),
                        [!Path.FillProperty] = new DynamicResourceExtension("TextMuted"),
                        Data = Geometry.Parse("M7,0 A7,7 0 1 0 7,14 A7,7 0 1 0 7,0 Z M12,12 L16,16"),
                    },
                    searchBox,
                    new ProgressBar
                    {
                        [Grid.ColumnProperty] = 2,
                        IsIndeterminate = true,
                        Width = 80,
                        Height = 4,
                        Margin = new Thickness(8, 0, 8, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                        [!Visual.IsVisibleProperty] = new Binding("IsSearching"),
                    },
                    new Button
                    {
                        [Grid.ColumnProperty] = 3,
                        [!Button.CommandProperty] = new Binding("ClearSearchCommand"),
                        Background = Brushes.Transparent,
                        BorderThickness = new Thickness(0),
                        Padding = new Thickness(6),
                        [!Visual.IsVisibleProperty] = new Binding("SearchText") { Converter = StringConverters.IsNotNullOrEmpty },
                        [ToolTip.TipProperty] = "Clear",
                        Content = new Path
                        {
                            Width = 12,
                            Height = 12,
                            Stretch = Stretch.Uniform,
                            [!Path.StrokeProperty] = new DynamicResourceExtension("TextMuted"),
                            StrokeThickness = 1.6,
                            Data = Geometry.Parse("M0,0 L12,12 M12,0 L0,12"),
                        },
                    },
                },
            },
        };

        var dependencyWarning = new Border
        {
            [!Visual.IsVisibleProperty] = new Binding("IsDependencyMissing"),
            [!Border.BackgroundProperty] = new DynamicResourceExtension("WarnBg"),
            [!Border.BorderBrushProperty] = new DynamicResourceExtension("WarnBorder"),
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(12),
            Padding = new Thickness(14),
            Child = new StackPanel
            {
                Spacing = 8,
                Children =
                {
                    new TextBlock
                    {
                        TextWrapping = TextWrapping.Wrap,
                        [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("WarnFg"),
                        [!TextBlock.TextProperty] = new Binding("MissingDependencyName")
                        {
                            StringFormat = "{0} is required but is not installed on this machine."
                        },
                    },
                    new Button
                    {
                        HorizontalAlignment = HorizontalAlignment.Left,
                        CornerRadius = new CornerRadius(10),
                        Padding = new Thickness(16, 8, 16, 8),
                        [!TemplatedControl.BackgroundProperty] = new DynamicResourceExtension("Accent"),
                        Foreground = Brushes.White,
                        FontWeight = FontWeight.SemiBold,
                        [!ContentControl.ContentProperty] = new Binding("MissingDependencyName")
                        {
                            StringFormat = "Download & install {0}"
                        },
                        [!Button.CommandProperty] = new Binding("InstallDependencyCommand"),
                    },
                },
            },
        };

        var songInfoCard = new Border
        {
            Classes = { "card" },
            Padding = new Thickness(16),
            [!Visual.IsVisibleProperty] = new Binding("HasMedia"),
            Child = new StackPanel
            {
                Spacing = 10,
                Children =
                {
                    new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                        Children =
                        {
                            new Path
                            {
                                [Grid.ColumnProperty] = 0,
                                Width = 16,
                                Height = 16,
                                Stretch = Stretch.Uniform,
                                Margin = new Thickness(0, 0, 8, 0),
                                VerticalAlignment = VerticalAlignment.Center,
                                [!Path.FillProperty] = new DynamicResourceExtension("Accent"),
                                Data = Geometry.Parse("M12,3 L12,14.5 A3.2,3.2 0 1 1 9.6,11.6 L9.6,6 L18,4 L18,12.2 A3.2,3.2 0 1 1 15.6,9.3 L15.6,3.2 Z"),
                            },
                            new TextBlock
                            {
                                [Grid.ColumnProperty] = 1,
                                Classes = { "h2" },
                                Text = "Song Info",
                                VerticalAlignment = VerticalAlignment.Center,
                            },
                            infoToggle,
                        },
                    },
                    new Grid
                    {
                        [!Visual.IsVisibleProperty] = new Binding(nameof(ToggleButton.IsChecked)) { Source = infoToggle },
                        ColumnDefinitions = new ColumnDefinitions("*,*"),
                        Children =
                        {
                            new Grid
                            {
                                [Grid.ColumnProperty] = 0,
                                ColumnDefinitions = new ColumnDefinitions("90,*"),
                                RowDefinitions = new RowDefinitions("Auto,Auto,Auto"),
                                RowSpacing = 8,
                                Children =
                                {
                                    CreateInfoLabel("File Name", 0),
                                    CreateSelectableInfoValue("NowPlaying.FileName", 0),
                                    CreateInfoLabel("Size", 1),
                                    CreateInfoValue("NowPlaying.Size", 1),
                                    CreateInfoLabel("Bitrate", 2),
                                    CreateInfoValue("NowPlaying.Bitrate", 2),
                                },
                            },
                            new Grid
                            {
                                [Grid.ColumnProperty] = 1,
                                ColumnDefinitions = new ColumnDefinitions("90,*"),
                                RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto"),
                                RowSpacing = 8,
                                Children =
                                {
                                    CreateInfoLabel("Duration", 0),
                                    CreateInfoValue("NowPlaying.Duration", 0),
                                    CreateInfoLabel("Artist", 1),
                                    CreateSelectableInfoValue("NowPlaying.Artist", 1),
                                    CreateInfoLabel("Source", 2),
                                    CreateInfoValue("NowPlaying.Source", 2),
                                    CreateInfoLabel("License", 3),
                                    CreateSelectableInfoValue("NowPlaying.Copyright", 3),
                                },
                            },
                        },
                    },
                },
            },
        };

        var disclaimer = new Border
        {
            [!Border.BackgroundProperty] = new DynamicResourceExtension("WarnBg"),
            [!Border.BorderBrushProperty] = new DynamicResourceExtension("WarnBorder"),
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(12),
            Padding = new Thickness(12),
            Child = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 10,
                Children =
                {
                    new Path
                    {
                        Width = 16,
                        Height = 16,
                        Stretch = Stretch.Uniform,
                        VerticalAlignment = VerticalAlignment.Center,
                        [!Path.FillProperty] = new DynamicResourceExtension("WarnFg"),
                        Data = Geometry.Parse("M8,0 L16,15 H0 Z M7.2,5 H8.8 V10 H7.2 Z M7.2,11.3 H8.8 V13 H7.2 Z"),
                    },
                    new TextBlock
                    {
                        TextWrapping = TextWrapping.Wrap,
                        [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("WarnFg"),
                        VerticalAlignment = VerticalAlignment.Center,
                        Text = "Only play content you own or are permitted to. You are responsible for respecting each site's terms and copyright.",
                    },
                },
            },
        };

        var statusLine = new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("StatusText"),
            [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("TextMuted"),
            TextWrapping = TextWrapping.Wrap,
        };

        var historyList = new ListBox
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding("FilteredHistory"),
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(0),
            [ScrollViewer.VerticalScrollBarVisibilityProperty] = ScrollBarVisibility.Auto,
            [ScrollViewer.HorizontalScrollBarVisibilityProperty] = ScrollBarVisibility.Disabled,
            ItemTemplate = new FuncDataTemplate<AudioHistoryEntry>((_, _) => BuildHistoryItem()),
        };
        historyList.DoubleTapped += OnHistoryDoubleTapped;

        var historyCard = new Border
        {
            [Grid.RowProperty] = 0,
            Classes = { "card" },
            Padding = new Thickness(16),
            Child = new DockPanel
            {
                LastChildFill = true,
                Children =
                {
                    new Grid
                    {
                        [DockPanel.DockProperty] = Dock.Top,
                        ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                        Margin = new Thickness(0, 0, 0, 10),
                        Children =
                        {
                            new Path
                            {
                                [Grid.ColumnProperty] = 0,
                                Width = 18,
                                Height = 18,
                                Stretch = Stretch.Uniform,
                                Margin = new Thickness(0, 0, 8, 0),
                                VerticalAlignment = VerticalAlignment.Center,
                                [!Path.FillProperty] = new DynamicResourceExtension("Accent"),
                                Data = Geometry.Parse("M8,0 A8,8 0 1 0 16,8 A8,8 0 0 0 8,0 Z M8,3.5 V8 L11,10"),
                            },
                            new TextBlock
                            {
                                [Grid.ColumnProperty] = 1,
                                Classes = { "h2" },
                                Text = "History",
                                VerticalAlignment = VerticalAlignment.Center,
                            },
                            historyToggle,
                        },
                    },
                    new DockPanel
                    {
                        LastChildFill = true,
                        [!Visual.IsVisibleProperty] = new Binding(nameof(ToggleButton.IsChecked)) { Source = historyToggle },
                        Children =
                        {
                            new Border
                            {
                                [DockPanel.DockProperty] = Dock.Top,
                                [!Border.BackgroundProperty] = new DynamicResourceExtension("SearchBg"),
                                CornerRadius = new CornerRadius(10),
                                [!Border.BorderBrushProperty] = new DynamicResourceExtension("CardBorder"),
                                BorderThickness = new Thickness(1),
                                Padding = new Thickness(10, 2, 10, 2),
                                Margin = new Thickness(0, 0, 0, 10),
                                Child = new Grid
                                {
                                    ColumnDefinitions = new ColumnDefinitions("Auto,*"),
                                    Children =
                                    {
                                        new Path
                                        {
                                            [Grid.ColumnProperty] = 0,
                                            Width = 14,
                                            Height = 14,
                                            Stretch = Stretch.Uniform,
                                            Margin = new Thickness(0, 0, 8, 0),
                                            [!Path.FillProperty] = new DynamicResourceExtension("TextMuted"),
                                            Data = Geometry.Parse("M7,0 A7,7 0 1 0 7,14 A7,7 0 1 0 7,0 Z M12,12 L16,16"),
                                        },
                                        new TextBox
                                        {
                                            [Grid.ColumnProperty] = 1,
                                            [!TextBox.TextProperty] = new Binding("HistoryFilter"),
                                            Background = Brushes.Transparent,
                                            BorderThickness = new Thickness(0),
                                            PlaceholderText = "Filter history...",
                                        },
                                    },
                                },
                            },
                            new TextBlock
                            {
                                [DockPanel.DockProperty] = Dock.Top,
                                [!Visual.IsVisibleProperty] = new Binding("IsHistoryEmpty"),
                                [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("TextMuted"),
                                TextWrapping = TextWrapping.Wrap,
                                Text = "Songs you play will appear here. Double-click one to play it again.",
                            },
                            historyList,
                        },
                    },
                },
            },
        };

        var queueCard = new Border
        {
            [Grid.RowProperty] = 1,
            Classes = { "card" },
            Padding = new Thickness(16),
            Margin = new Thickness(0, 14, 0, 0),
            [!Visual.IsVisibleProperty] = new Binding("HasQueue"),
            Child = new StackPanel
            {
                Children =
                {
                    new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                        Margin = new Thickness(0, 0, 0, 10),
                        Children =
                        {
                            new Path
                            {
                                [Grid.ColumnProperty] = 0,
                                Width = 18,
                                Height = 14,
                                Stretch = Stretch.Uniform,
                                Margin = new Thickness(0, 0, 8, 0),
                                VerticalAlignment = VerticalAlignment.Center,
                                [!Path.StrokeProperty] = new DynamicResourceExtension("Accent"),
                                StrokeThickness = 1.6,
                                Data = Geometry.Parse("M0,1 H14 M0,7 H14 M0,13 H9 M17,9 L17,16"),
                            },
                            new TextBlock
                            {
                                [Grid.ColumnProperty] = 1,
                                Classes = { "h2" },
                                Text = "Up Next (Queue)",
                                VerticalAlignment = VerticalAlignment.Center,
                            },
                            queueToggle,
                        },
                    },
                    new ListBox
                    {
                        [!ItemsControl.ItemsSourceProperty] = new Binding("Queue"),
                        MaxHeight = 200,
                        [!Visual.IsVisibleProperty] = new Binding(nameof(ToggleButton.IsChecked)) { Source = queueToggle },
                        Background = Brushes.Transparent,
                        BorderThickness = new Thickness(0),
                        [ScrollViewer.VerticalScrollBarVisibilityProperty] = ScrollBarVisibility.Auto,
                        [ScrollViewer.HorizontalScrollBarVisibilityProperty] = ScrollBarVisibility.Disabled,
                        ItemTemplate = new FuncDataTemplate<QueueEntryView>((_, _) => BuildQueueItemTemplate()),
                    },
                },
            },
        };

        Content = new Grid
        {
            [!Panel.BackgroundProperty] = new DynamicResourceExtension("PlayerBg"),
            ColumnDefinitions = new ColumnDefinitions("*,340"),
            Children =
            {
                new ScrollViewer
                {
                    [Grid.ColumnProperty] = 0,
                    Padding = new Thickness(16, 16, 8, 16),
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    Content = new Border
                    {
                        Classes = { "card" },
                        Padding = new Thickness(18),
                        Child = new StackPanel
                        {
                            Spacing = 16,
                            Children =
                            {
                                nowPlayingCard,
                                transportBar,
                                searchBar,
                                dependencyWarning,
                                songInfoCard,
                                disclaimer,
                                statusLine,
                            },
                        },
                    },
                },
                new Grid
                {
                    [Grid.ColumnProperty] = 1,
                    Margin = new Thickness(8, 16, 16, 16),
                    RowDefinitions = new RowDefinitions("*,Auto"),
                    Children =
                    {
                        historyCard,
                        queueCard,
                    },
                },
            },
        };

        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// The player's brushes for the light and dark themes; a host window that uses the same keys
    /// merges this dictionary into its own resources.
    /// </summary>
    public static ResourceDictionary CreateSharedResources()
    {
        var light = new ResourceDictionary();
        var dark = new ResourceDictionary();
        void Add(string key, string lightColor, string darkColor)
        {
            light[key] = new SolidColorBrush(Color.Parse(lightColor));
            dark[key] = new SolidColorBrush(Color.Parse(darkColor));
        }
        Add("PlayerBg", "#EEF3FB", "#0F1624");
        Add("HeaderBg", "#1E3A8A", "#111C33");
        Add("CardBg", "#FFFFFF", "#18233A");
        Add("CardBorder", "#DDE3EE", "#2A3753");
        Add("TextPrimary", "#111827", "#F3F6FC");
        Add("TextMuted", "#6B7280", "#93A0B8");
        Add("TextBody", "#374151", "#D3DBEA");
        Add("Accent", "#2563EB", "#5B8DF6");
        Add("Gold", "#F5B301", "#F5C542");
        Add("BlueDark", "#1E3A8A", "#A9C3FF");
        Add("SearchBg", "#F4F7FC", "#1F2B45");
        Add("ChipBg", "#E3ECFD", "#23345A");
        Add("ChipFg", "#1E40AF", "#BFD3FF");
        Add("NowPlayingBg", "#DCE7FB", "#1B2947");
        Add("MediaBtnBg", "#E3ECFD", "#23345A");
        Add("MediaBtnFg", "#1E3A8A", "#E3ECFD");
        Add("WarnBg", "#FFF7E6", "#3A2E12");
        Add("WarnBorder", "#F5C77E", "#7A5A1E");
        Add("WarnFg", "#7A4B00", "#F5D9A0");
        foreach (var d in new[] { light, dark })
        {
            d["AccentGradient"] = new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(1, 1, RelativeUnit.Relative),
                GradientStops = { new GradientStop(Color.Parse("#3B82F6"), 0), new GradientStop(Color.Parse("#1E3A8A"), 1) },
            };
        }
        return new ResourceDictionary
        {
            ThemeDictionaries =
            {
                [ThemeVariant.Light] = light,
                [ThemeVariant.Dark] = dark,
            },
        };
    }

    /// <summary>
    /// Each of the three toggles needs its own Path, because a visual can have only one parent.
    /// </summary>
    private static Path CreateChevron() => new Path
    {
        Width = 12,
        Height = 8,
        Stretch = Stretch.Uniform,
        [!Path.FillProperty] = new DynamicResourceExtension("TextMuted"),
        Data = Geometry.Parse("M0,0 L6,6 L12,0"),
    };

    private static TextBlock CreateInfoLabel(string text, int row) => new TextBlock
    {
        [Grid.RowProperty] = row,
        [Grid.ColumnProperty] = 0,
        Text = text,
        [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("TextMuted"),
    };

    /// <summary>
    /// The path is relative to the DataContext, for example "NowPlaying.Size", and fills column 1
    /// of a 90,* grid.
    /// </summary>
    private static TextBlock CreateInfoValue(string path, int row) => new TextBlock
    {
        [Grid.RowProperty] = row,
        [Grid.ColumnProperty] = 1,
        [!TextBlock.TextProperty] = new Binding(path),
        [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("TextBody"),
    };

    /// <summary>
    /// Selectable and wrapping, so long names, artists and licenses can be read in full and copied.
    /// </summary>
    private static SelectableTextBlock CreateSelectableInfoValue(string path, int row) => new SelectableTextBlock
    {
        [Grid.RowProperty] = row,
        [Grid.ColumnProperty] = 1,
        [!TextBlock.TextProperty] = new Binding(path),
        [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("TextBody"),
        TextWrapping = TextWrapping.Wrap,
    };

    private void OnSearchKeyDown(object? sender, KeyEventArgs e)
    {
        // Other keys stay unhandled and reach the TextBox normally.
        if (e.Key != Key.Enter) return;
        var vm = ViewModel;
        if (vm is null) return;
        _ = RunSafelyAsync(vm.ExecuteSearchAsync());
        e.Handled = true;
    }

    private void Log(string message, string level = "Info")
    {
        // LogAsync is not awaited; with no logger the message is dropped.
        Logger?.LogAsync(message, ASyncLogHelper.TagPrefix + "[" + level + "]");
    }

    /// <summary>Small, reusable fire-and-forget with error capture and stopwatch logging.</summary>
    private async Task RunSafelyAsync(Task task)
    {
        // This is null when there is no logger; disposal ends the timing after the task completes
        // or faults.
        using var sw = Logger?.StartStopwatch("UiAction");
        try
        {
            await task;
        }
        catch (Exception ex)
        {
            // Each failure is logged, raised on OnError if anyone subscribed, then offered to both
            // reporters, which ignore exception types they don't match.
            Log(ex.ToString(), "Error");
            ASyncLogHelper.OnError?.Invoke(ex.ToString());
            PlayerErrorHandler.TryReportDownloadFileError(ex);
            PlayerErrorHandler.TryReportYtDlpNotInstallError(ex);
        }
    }

    private void OnCopyClick(object? sender, RoutedEventArgs e)
    {
        if (ViewModel?.NowPlaying is { } n)
            VisualCommandService.CopyToClipboard(n.FileName);
    }

    private void OnLocationClick(object? sender, RoutedEventArgs e)
    {
        // Only a playing item has a location; with nothing playing there is nothing to open.
        if (ViewModel?.NowPlaying is { } n)
            VisualCommandService.GoToStorage(n.Source);
    }
}
