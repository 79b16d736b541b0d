/*
 * Builds the main page's visual tree in code, binding each section to properties and commands of
 * the binding context, and reacts to connectivity changes by reloading data or showing the offline
 * notice.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Layouts;
using Cynolin.AutoDb.ViewModels.MainPage;

namespace Cynolin.AutoDb.App;

public partial class MainPage : ContentPage
{
    Label _title;
    ContentViews.Base.OfflineView _offlineView;
    ScrollView _mainScrollView;

    /// <summary>
    /// For hosts that create the page without the container: the view model is looked up there.
    /// </summary>
    public MainPage()
        : this(Ioc.Current.GetRequiredService<MainPageViewModel>())
    {
    }

    async void OnConnectivityChanged(object? sender, Microsoft.Maui.Networking.ConnectivityChangedEventArgs e)
    {
        // If the binding context is not this view model, vm is null and both branches do nothing.
        var vm = BindingContext as MainPageViewModel;
        // Anything short of full Internet access, including constrained or local-only access,
        // counts as offline and shows the notice; full access again reloads the page's data.
        if (vm != null && e.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
            await vm.InitializeView();
        else
            vm?.ShowOffline(true);
    }

    /// <summary>
    /// Page-level resources take precedence over application resources with the same key.
    /// </summary>
    object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        // Falls back to application-wide resources; an unknown key yields null.
        Application.Current!.Resources.TryGetValue(key, out value);
        return value;
    }

    /// <summary>
    /// Spinner and offline notice get ZIndex 9, so they draw over the content that shares their
    /// root grid cell.
    /// </summary>
    void InitializeComponent()
    {
        Title = "";
        SetBinding(Shell.BackgroundColorProperty, new Binding("NavBarBackgroundColor"));

        Behaviors.Add(new StatusBarBehavior
        {
            StatusBarColor = (Color)FindResource("Primary"),
            StatusBarStyle = StatusBarStyle.DarkContent
        });

        Shell.SetBackButtonBehavior(this, new BackButtonBehavior
        {
            IsVisible = false,
            IsEnabled = false
        });

        _title = new Label
        {
            Text = "",
            Style = (Style)FindResource("labelShellTitle"),
            HorizontalOptions = LayoutOptions.Center,
            Padding = new Thickness(32, 0, 0, 0)
        };
        Shell.SetTitleView(this, _title);

        var menuItem = new ToolbarItem
        {
            IconImageSource = ImageSource.FromFile("menu")
        };
        menuItem.SetBinding(MenuItem.CommandProperty, new Binding("MenuCommand"));
        ToolbarItems.Add(menuItem);

        // Spinner
        var spinnerLayout = new StackLayout
        {
            ZIndex = 9
        };
        spinnerLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("SpinnerVisible"));

        var activityIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("SpinnerVisible"));
        spinnerLayout.Add(activityIndicator);

        // Offline notice
        _offlineView = new ContentViews.Base.OfflineView
        {
            ZIndex = 9
        };
        _offlineView.SetBinding(VisualElement.IsVisibleProperty, new Binding("OfflineVisible"));

        // Content
        var contentLayout = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.Fill
        };
        contentLayout.SetBinding(VisualElement.OpacityProperty, new Binding("ContentOpacity"));
        contentLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ContentVisible"));

        // Header
        var headerGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = (Color)FindResource("Primary")
        };

        var headerLayout = new VerticalStackLayout
        {
            Padding = new Thickness(16, 16, 16, 0)
        };

        headerLayout.Add(new Label
        {
            Text = "CYNOLIN Autodatenbank",
            Style = (Style)FindResource("labelHeaderSlabOnLightBg")
        });

        headerLayout.Add(new Label
        {
            Text = "Die App für umfassende Informationen zu den in Deutschland verkauften aktuellen und auch nicht mehr erhältlichen Autos",
            Margin = new Thickness(0, 4, 0, 0),
            Style = (Style)FindResource("LabelOnLightBg")
        });

        var searchButton = new Button
        {
            Text = "AUTO SUCHEN",
            ImageSource = ImageSource.FromFile("carsearch"),
            Margin = new Thickness(0, 24, 0, 96),
            Style = (Style)FindResource("ButtonWhite")
        };
        searchButton.SetBinding(Button.CommandProperty, new Binding("VehicleSearchCommand"));
        headerLayout.Add(searchButton);

        headerGrid.Add(headerLayout);
        contentLayout.Add(headerGrid);

        // Frequently searched brands
        var markenLayout = new VerticalStackLayout
        {
            Margin = new Thickness(0, -60, 0, 0)
        };

        var markenHeaderGrid = new Grid
        {
            Padding = new Thickness(16, 0, 16, 8),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star))
        };

        markenHeaderGrid.Add(new Label
        {
            Text = "Häufig gesuchte Marken",
            Style = (Style)FindResource("labelHeaderXSOnLightBg")
        });

        var showAllLayout = new HorizontalStackLayout
        {
            HorizontalOptions = LayoutOptions.End
        };
        Grid.SetColumn(showAllLayout, 1);

        var showAllTap = new TapGestureRecognizer();
        showAllTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ShowMarkenListCommand"));
        showAllLayout.GestureRecognizers.Add(showAllTap);

        showAllLayout.Add(new Image
        {
            Source = ImageSource.FromFile("chevronright"),
            Margin = new Thickness(0, 2.5, 0, 0),
            VerticalOptions = LayoutOptions.Start,
            WidthRequest = 16,
            HeightRequest = 16
        });

        showAllLayout.Add(new Label
        {
            Text = "Alle zeigen",
            Style = (Style)FindResource("LabelOnLightBg")
        });

        markenHeaderGrid.Add(showAllLayout);
        markenLayout.Add(markenHeaderGrid);

        var markenCollection = new CollectionView
        {
            SelectionMode = SelectionMode.None,
            HorizontalOptions = LayoutOptions.Fill,
            HeightRequest = 72,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                ItemSpacing = 0
            },
            ItemTemplate = CreateMarkeItemTemplate()
        };
        markenCollection.SetBinding(ItemsView.ItemsSourceProperty, new Binding("SuggestedMarken"));
        markenLayout.Add(markenCollection);

        contentLayout.Add(markenLayout);

        // Recently viewed cars
        var lastViewedLayout = new VerticalStackLayout
        {
            Padding = new Thickness(16, 8, 16, 32),
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        lastViewedLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("LastViewedCarsVisible"));
        lastViewedLayout.SetAppThemeColor(VisualElement.BackgroundColorProperty,
            (Color)FindResource("White"),
            (Color)FindResource("DarkBackground"));

        lastViewedLayout.Add(new Label
        {
            Padding = new Thickness(0, 32, 0, 8),
            Text = "Zuletzt angesehen",
            FontSize = 16,
            Style = (Style)FindResource("labelHeader")
        });

        var lastViewedList = new ListView
        {
            RowHeight = 72,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            ItemTemplate = new DataTemplate(new LastViewedCarsTemplate().LoadDataTemplate)
        };
        lastViewedList.SetBinding(ListView.ItemsSourceProperty, new Binding("LastViewedCars"));
        lastViewedLayout.Add(lastViewedList);

        contentLayout.Add(lastViewedLayout);

        contentLayout.Add(new BoxView
        {
            Style = (Style)FindResource("BoxViewHorizontalLine")
        });

        // Membership teaser
        var teaser = new ContentViews.Teaser.TeaserStandard
        {
            Margin = new Thickness(0, 10, 0, 0)
        };
        teaser.SetValue(ContentViews.Teaser.TeaserStandard.BlueLabelProperty, "CYNOLIN Mitgliedschaft");
        teaser.SetValue(ContentViews.Teaser.TeaserStandard.ImageSrcProperty, "membershipteaser.jpg");
        teaser.SetValue(ContentViews.Teaser.TeaserStandard.HeadlineProperty, "Jetzt Mitglied werden und von unseren Vorteilen profitieren");
        teaser.SetValue(ContentViews.Teaser.TeaserStandard.ButtonLabelProperty, "ALLE VORTEILE ENTDECKEN");
        teaser.SetValue(ContentViews.Teaser.TeaserStandard.ButtonUrlProperty, "https://www.autoclub.example/mitgliedschaft/");
        contentLayout.Add(teaser);

        // Comparison
        var comparisonLayout = new VerticalStackLayout
        {
            Padding = new Thickness(16, 16),
            VerticalOptions = LayoutOptions.StartAndExpand
        };
        comparisonLayout.SetAppThemeColor(VisualElement.BackgroundColorProperty,
            (Color)FindResource("White"),
            (Color)FindResource("DarkBackground"));

        comparisonLayout.Add(new Border
        {
            Style = (Style)FindResource("BorderSpacer"),
            Margin = new Thickness(-20, 0, -20, 0)
        });

        comparisonLayout.Add(new Label
        {
            Text = "Mein Vergleich",
            FontSize = 16,
            Style = (Style)FindResource("labelHeader"),
            Padding = new Thickness(0, 32, 0, 2)
        });

        var parkedHeaderLayout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Padding = new Thickness(0, 0, 0, 16)
        };
        parkedHeaderLayout.SetAppThemeColor(VisualElement.BackgroundColorProperty,
            (Color)FindResource("White"),
            (Color)FindResource("DarkBackground"));

        parkedHeaderLayout.Add(new Label
        {
            Text = "Autos merken und vergleichen",
            HorizontalOptions = LayoutOptions.Start
        });

        var parkedCountLabel = new Label
        {
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        parkedCountLabel.SetBinding(Label.TextProperty, new Binding("ParkedCars.Count", stringFormat: "{0} von 4 belegt"));
        parkedHeaderLayout.Add(parkedCountLabel);

        comparisonLayout.Add(parkedHeaderLayout);

        var parkedList = new ListView
        {
            RowHeight = 96,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            ItemTemplate = new DataTemplate(new ParkedCarCellTemplate().LoadDataTemplate)
        };
        parkedList.SetBinding(ListView.ItemsSourceProperty, new Binding("ParkedCars"));
        comparisonLayout.Add(parkedList);

        var comparisonButton = new Button
        {
            Text = "ZUM AUTOVERGLEICH",
            ImageSource = ImageSource.FromFile("compare"),
            Margin = new Thickness(0, 16, 0, 32)
        };
        comparisonButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ComparisonButtonVisible"));
        comparisonButton.SetBinding(Button.CommandProperty, new Binding("ShowComparisonCommand"));
        comparisonLayout.Add(comparisonButton);

        // Placeholder when no cars are remembered
        var placeholderFrame = new Frame
        {
            CornerRadius = 10,
            Margin = new Thickness(0, 8, 0, 0),
            Padding = new Thickness(25)
        };
        placeholderFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("PlaceholderParkedCarsVisible"));

        var placeholderLayout = new StackLayout();

        var noCarImage = new Image
        {
            Source = ImageSource.FromFile("xxiconsnocar")
        };
        var noCarTint = new IconTintColorBehavior();
        noCarTint.SetAppThemeColor(IconTintColorBehavior.TintColorProperty,
            (Color)FindResource("Black"),
            (Color)FindResource("White"));
        noCarImage.Behaviors.Add(noCarTint);
        placeholderLayout.Add(noCarImage);

        placeholderLayout.Add(new Label
        {
            Text = "Aktuell befinden sich keine Autos im Vergleich. Sie können Fahrzeuge über das Vergleich-Icon hinzufügen.",
            Padding = new Thickness(0, 8, 0, 15),
            HorizontalTextAlignment = TextAlignment.Center
        });

        var placeholderSearchButton = new Button
        {
            Text = "AUTO SUCHEN",
            ImageSource = ImageSource.FromFile("carsearch"),
            HeightRequest = 36
        };
        placeholderSearchButton.SetBinding(Button.CommandProperty, new Binding("VehicleSearchCommand"));
        placeholderLayout.Add(placeholderSearchButton);

        placeholderFrame.Content = placeholderLayout;
        comparisonLayout.Add(placeholderFrame);

        contentLayout.Add(comparisonLayout);

        var rootGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        rootGrid.Add(spinnerLayout);
        rootGrid.Add(_offlineView);
        rootGrid.Add(contentLayout);

        _mainScrollView = new ScrollView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.Fill,
            ZIndex = 0,
            Content = rootGrid
        };

        Content = _mainScrollView;
    }
}
