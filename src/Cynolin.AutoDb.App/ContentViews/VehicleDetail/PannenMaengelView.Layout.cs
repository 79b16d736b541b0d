/*
 * Builds the defect and breakdown-statistics section of the vehicle detail page in code. The
 * layout is one padded vertical stack whose visibility, widths and item sources bind to paths on
 * the binding context. Styles and colors come from the application resource dictionary.
 */
namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;


using Cynolin.AutoDb.App.ContentViews.Base;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using CommunityToolkit.Maui.Behaviors;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;



using static Microsoft.Maui.Controls.StackOrientation;




public partial class PannenMaengelView: ContentView
{
    /// <summary>
    /// Null until InitializeComponent assigns it.
    /// </summary>
    private CollectionView legendeCollection;

    private void InitializeComponent()
    {
        var content = new VerticalStackLayout
        {
            Spacing = 15,
            Padding = new Thickness(20, 0)
        };

        // Mängel
        content.Children.Add(new Border
        {
            Style = GetResource<Style>("BorderSpacer"),
            Margin = new Thickness(-20, 0)
        });

        content.Children.Add(new Label
        {
            Text = "Mängel",
            Style = GetResource<Style>("labelHeaderS")
        });

        var maengelInfo = new Label
        {
            Text = "Mängel sind Probleme, die anderen CYNOLIN-Mitglieder mit einzelnen Fahrzeugen bereits erlebt haben. Nach einer internen Prüfung werden die Mängel hier veröffentlicht, um eine Übersicht aller bekannten Probleme zu generieren.",
            HorizontalOptions = LayoutOptions.Start
        };
        maengelInfo.SetBinding(VisualElement.MaximumWidthRequestProperty, nameof(VehicleDetailPageViewModel.MaximumContentWidth));
        content.Children.Add(maengelInfo);

        var maengelmeldungButton = new Button
        {
            Text = "ZUR MÄNGELMELDUNG",
            Margin = new Thickness(0, 0, 5, 0),
            Padding = new Thickness(30, 0, 30, 0),
            BackgroundColor = GetResource<Color>("White"),
            BorderColor = GetResource<Color>("Black"),
            BorderWidth = 1
        };
        maengelmeldungButton.SetBinding(Button.CommandProperty, nameof(VehicleDetailPageViewModel.MaengelmeldungCommand));
        content.Children.Add(maengelmeldungButton);

        content.Children.Add(new BoxView
        {
            Style = GetResource<Style>("BoxViewHorizontalLine"),
            Margin = new Thickness(-20, 0)
        });

        var keineMaengelHeader = new Label
        {
            Text = "Keine gemeldeten Mängel",
            Style = GetResource<Style>("labelHeaderXS")
        };
        keineMaengelHeader.SetBinding(VisualElement.IsVisibleProperty, "PanneRueckruf.MaengelNotVisible");
        content.Children.Add(keineMaengelHeader);

        var tintBehavior = new IconTintColorBehavior();
        tintBehavior.SetAppThemeColor(IconTintColorBehavior.TintColorProperty, GetResource<Color>("Black"), GetResource<Color>("White"));

        var maintenanceIcon = new Image
        {
            Source = ImageSource.FromFile("maintenance")
        };
        maintenanceIcon.Behaviors.Add(tintBehavior);

        var keineMaengelText = new Label
        {
            Text = "Bisher wurden uns keine Mängel für dieses Fahrzeug gemeldet.",
            Padding = new Thickness(0, 8, 0, 15),
            HorizontalTextAlignment = TextAlignment.Center,
            Style = GetResource<Style>("labelExtraLightL")
        };

        var keineMaengelFrame = new Frame
        {
            BorderColor = Colors.LightGrey,
            CornerRadius = 10,
            Margin = new Thickness(0, 20, 0, 0),
            Padding = new Thickness(25),
            Content = new StackLayout
            {
                Children = { maintenanceIcon, keineMaengelText }
            }
        };
        keineMaengelFrame.SetBinding(VisualElement.IsVisibleProperty, "PanneRueckruf.MaengelNotVisible");
        content.Children.Add(keineMaengelFrame);

        var maengelList = new VerticalStackLayout();
        maengelList.SetBinding(BindableLayout.ItemsSourceProperty, "Fahrzeug.Maengel");
        BindableLayout.SetItemTemplate(maengelList, CreateMaengelTemplate());
        content.Children.Add(maengelList);

        // Pannenstatistik
        content.Children.Add(new Border
        {
            Style = GetResource<Style>("BorderSpacer"),
            Margin = new Thickness(-20, 0, -20, 20)
        });

        var statistikHeader = new Label
        {
            Text = "CYNOLIN Pannenstatistik",
            Style = GetResource<Style>("labelHeaderS")
        };
        statistikHeader.SetBinding(VisualElement.IsVisibleProperty, "PanneRueckruf.PannenStatistikVisible");
        content.Children.Add(statistikHeader);

        var statistikInfo = new Label
        {
            Text = "In der Pannenstatistik analysiert der CYNOLIN jedes Jahr die Zuverlässigkeit von Fahrzeugen und zeigt, welche Modelle im Vergleich zu anderen am häufigsten liegen geblieben sind. ",
            HorizontalOptions = LayoutOptions.Start
        };
        statistikInfo.SetBinding(VisualElement.IsVisibleProperty, "PanneRueckruf.PannenStatistikVisible");
        statistikInfo.SetBinding(VisualElement.MaximumWidthRequestProperty, nameof(VehicleDetailPageViewModel.MaximumContentWidth));
        content.Children.Add(statistikInfo);

        var aufgetretenePannenHeader = new Label
        {
            Text = "Aufgetretene Pannen",
            Style = GetResource<Style>("labelHeaderXS")
        };
        aufgetretenePannenHeader.SetBinding(VisualElement.IsVisibleProperty, "PanneRueckruf.PannenStatistikVisible");
        content.Children.Add(aufgetretenePannenHeader);

        var statistikMaengelList = new ListView
        {
            HorizontalOptions = LayoutOptions.Start,
            ItemTemplate = new DataTemplate(CreateRemovableItemCell)
        };
        statistikMaengelList.SetBinding(ListView.ItemsSourceProperty, "Fahrzeug.PannenUndMaengel.Statistik.Maengel");
        statistikMaengelList.SetBinding(VisualElement.MaximumWidthRequestProperty, nameof(VehicleDetailPageViewModel.MaximumContentWidth));
        content.Children.Add(statistikMaengelList);

        var statistikLine = new BoxView
        {
            Style = GetResource<Style>("BoxViewHorizontalLine"),
            Margin = new Thickness(-20, 0)
        };
        statistikLine.SetBinding(VisualElement.IsVisibleProperty, "PanneRueckruf.PannenStatistikVisible");
        content.Children.Add(statistikLine);

        var pannenstatistikHeader = new Label
        {
            Text = "Pannenstatistik",
            Style = GetResource<Style>("labelHeaderS")
        };
        pannenstatistikHeader.SetBinding(VisualElement.IsVisibleProperty, "PanneRueckruf.PannenStatistikVisible");
        content.Children.Add(pannenstatistikHeader);

        var tableHeader = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(15)),
                new RowDefinition(GridLength.Auto)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(9)),
                new ColumnDefinition(GridLength.Auto)
            },
            RowSpacing = 5,
            Padding = new Thickness(0, 0)
        };
        tableHeader.SetBinding(VisualElement.IsVisibleProperty, "PanneRueckruf.PannenStatistikVisible");

        var jahrLabel = new Label { Text = "Jahr der", Style = GetResource<Style>("labelLightXS") };
        Grid.SetRow(jahrLabel, 0);
        Grid.SetColumn(jahrLabel, 0);
        tableHeader.Children.Add(jahrLabel);

        var pannenProLabel = new Label
        {
            Text = "Pannen pro",
            Style = GetResource<Style>("labelLightXS"),
            HorizontalTextAlignment = TextAlignment.End
        };
        Grid.SetRow(pannenProLabel, 0);
        Grid.SetColumn(pannenProLabel, 1);
        Grid.SetColumnSpan(pannenProLabel, 2);
        tableHeader.Children.Add(pannenProLabel);

        var erstzulassungLabel = new Label { Text = "Erstzulassung", Style = GetResource<Style>("labelLightXS") };
        Grid.SetRow(erstzulassungLabel, 1);
        Grid.SetColumn(erstzulassungLabel, 0);
        tableHeader.Children.Add(erstzulassungLabel);

        var fahrzeugeLabel = new Label
        {
            Text = "1000 Fahrzeuge",
            Style = GetResource<Style>("labelLightXS"),
            HorizontalTextAlignment = TextAlignment.End
        };
        Grid.SetRow(fahrzeugeLabel, 1);
        Grid.SetColumn(fahrzeugeLabel, 1);
        Grid.SetColumnSpan(fahrzeugeLabel, 2);
        tableHeader.Children.Add(fahrzeugeLabel);

        content.Children.Add(tableHeader);

        var pannenkennziffernList = new ListView
        {
            HasUnevenRows = true,
            Margin = new Thickness(0, 0, 0, 0),
            HorizontalOptions = LayoutOptions.Start,
            ItemTemplate = new DataTemplate(new PannenkennziffernTemplate().LoadDataTemplate)
        };
        pannenkennziffernList.SetBinding(ListView.ItemsSourceProperty, "Fahrzeug.PannenUndMaengel.Statistik.Pannenkennziffern");
        pannenkennziffernList.SetBinding(VisualElement.MaximumWidthRequestProperty, nameof(VehicleDetailPageViewModel.MaximumContentWidth));
        content.Children.Add(pannenkennziffernList);

        var pannenkennziffernLine = new BoxView
        {
            Style = GetResource<Style>("BoxViewHorizontalLine"),
            Margin = new Thickness(-20, 0)
        };
        pannenkennziffernLine.SetBinding(VisualElement.IsVisibleProperty, "PanneRueckruf.PannenStatistikVisible");
        content.Children.Add(pannenkennziffernLine);

        // Legende
        var legendeContainer = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill
        };

        var legendeAccordion = new AccordionView
        {
            Padding = new Thickness(0),
            Margin = new Thickness(0, 0, 0, 20),
            HorizontalOptions = LayoutOptions.Start
        };
        legendeAccordion.SetValue(AccordionView.ContentHeightProperty, 200d);
        legendeAccordion.SetValue(AccordionView.ItemFrameColorProperty, Colors.Transparent);
        legendeAccordion.SetValue(AccordionView.HeaderBackgroundColorProperty, Colors.Transparent);
        legendeAccordion.SetBinding(VisualElement.IsVisibleProperty, "PanneRueckruf.PannenStatistikVisible");
        legendeAccordion.SetBinding(VisualElement.WidthRequestProperty, "PanneRueckruf.PannenLegendeWidthRequest");

        var legendeTitle = new Label
        {
            Padding = new Thickness(0, 0),
            Margin = new Thickness(0),
            Style = GetResource<Style>("labelL"),
            Text = "Legende zur Pannenstatistik"
        };
        legendeAccordion.SetValue(AccordionView.TitleViewProperty, legendeTitle);

        var legendeGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(120)),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 15
        };

        var bewertungen = new VerticalStackLayout
        {
            Padding = new Thickness(0, 15),
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(bewertungen, 0);
        Grid.SetColumn(bewertungen, 0);

        var sehrGutRow = CreateLegendeRow("GreenDark", "sehr gut");
        sehrGutRow.Margin = new Thickness(0, 36, 0, 0);
        bewertungen.Children.Add(sehrGutRow);
        bewertungen.Children.Add(CreateLegendeRow("Green", "gut"));
        bewertungen.Children.Add(CreateLegendeRow("Primary", "befriedigend"));
        bewertungen.Children.Add(CreateLegendeRow("Orange", "ausreichend"));
        bewertungen.Children.Add(CreateLegendeRow("Red", "mangelhaft"));
        legendeGrid.Children.Add(bewertungen);

        legendeCollection = new CollectionView
        {
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal),
            HorizontalScrollBarVisibility = ScrollBarVisibility.Always,
            ItemTemplate = CreateLegendeTemplate()
        };
        Grid.SetRow(legendeCollection, 0);
        Grid.SetColumn(legendeCollection, 1);
        legendeCollection.SetBinding(ItemsView.ItemsSourceProperty, "Fahrzeug.PannenUndMaengel.Legende");
        legendeCollection.SetBinding(VisualElement.WidthRequestProperty, "PanneRueckruf.PannenLegendeCollectionWidthRequest");
        legendeGrid.Children.Add(legendeCollection);

        legendeAccordion.SetValue(AccordionView.AccordionContentViewProperty, legendeGrid);
        legendeContainer.Children.Add(legendeAccordion);
        content.Children.Add(legendeContainer);

        Content = content;
    }

    private static HorizontalStackLayout CreateLegendeRow(string colorKey, string text)
    {
        var row = new HorizontalStackLayout
        {
            HeightRequest = 30
        };

        // The 15-point swatch gets a negative top margin that lifts it toward the label's text.
        row.Children.Add(new BoxView
        {
            WidthRequest = 15,
            HeightRequest = 15,
            CornerRadius = new CornerRadius(2),
            Color = GetResource<Color>(colorKey),
            Margin = new Thickness(0, -10, 10, 0)
        });

        row.Children.Add(new Label
        {
            Style = GetResource<Style>("labelL"),
            Text = text
        });

        return row;
    }

    /// <summary>
    /// Throws if the key is absent or the stored value is not a T.
    /// </summary>
    private static T GetResource<T>(string key) => (T)Application.Current!.Resources[key];
}
