/*
 * Builds the used-car info view in code as one vertical stack: summary text with a "read more"
 * toggle, strength and weakness lists, model history, and a tappable PDF row, separated by
 * spacers. Texts, visibility and commands all bind by path to the binding context, and styles and
 * colours resolve through FindResource.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail {
    public partial class GebrauchtwageninfoView : global::Microsoft.Maui.Controls.ContentView {

        private void InitializeComponent() {
            var rootLayout = new VerticalStackLayout {
                Spacing = 15d,
                Padding = new Thickness(15d, 15d),
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var fazitHeaderLabel = new Label { Padding = new Thickness(0d) };
            fazitHeaderLabel.SetBinding(Label.TextProperty, "Gebrauchtwageninfo.Charakterisierung.FazitUeberschrift");
            fazitHeaderLabel.Style = (Style)FindResource("labelHeaderS");
            fazitHeaderLabel.SetBinding(VisualElement.IsVisibleProperty, "Fazit.ShowFazit");
            rootLayout.Children.Add(fazitHeaderLabel);

            var fazitLabel = new Label {
                Padding = new Thickness(0d, 0d),
                HorizontalOptions = LayoutOptions.Start
            };
            fazitLabel.SetBinding(Label.TextProperty, "Fazit.FazitDynamic");
            fazitLabel.SetBinding(VisualElement.IsVisibleProperty, "Fazit.ShowFazit");
            fazitLabel.SetBinding(VisualElement.MaximumWidthRequestProperty, "MaximumContentWidth");
            rootLayout.Children.Add(fazitLabel);

            var mehrLesenGrid = new Grid {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(20d)),
                    new ColumnDefinition(GridLength.Star)),
                Padding = new Thickness(0d),
                Margin = new Thickness(0d, 0d, 0d, 10d)
            };
            Grid.SetRow(mehrLesenGrid, 0);
            mehrLesenGrid.SetBinding(VisualElement.IsVisibleProperty, "Fazit.ShowMehrLesen");
            var mehrLesenTap = new TapGestureRecognizer();
            mehrLesenTap.SetBinding(TapGestureRecognizer.CommandProperty, "FazitMehrlesenCommand");
            mehrLesenGrid.GestureRecognizers.Add(mehrLesenTap);

            var mehrLesenIcon = new Image();
            Grid.SetColumn(mehrLesenIcon, 0);
            mehrLesenIcon.SetBinding(Image.SourceProperty, "Fazit.MehrLesenIcon");
            mehrLesenIcon.Behaviors.Add(CreateIconTintBehavior());
            mehrLesenGrid.Children.Add(mehrLesenIcon);

            var mehrLesenLabel = new Label {
                Margin = new Thickness(10d),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(mehrLesenLabel, 1);
            mehrLesenLabel.SetBinding(Label.TextProperty, "Fazit.MehrLesenName");
            mehrLesenGrid.Children.Add(mehrLesenLabel);
            rootLayout.Children.Add(mehrLesenGrid);

            rootLayout.Children.Add(CreateSpacer());

            var staerkenSchwaechenLayout = new VerticalStackLayout { Padding = new Thickness(0d, 10d) };
            staerkenSchwaechenLayout.SetBinding(VisualElement.IsVisibleProperty, "Gebrauchtwageninfo.Charakterisierung.StaerkenSchwaechenVisible");

            var staerkenLabel = new Label {
                Text = "Stärken",
                Style = (Style)FindResource("labelHeaderS")
            };
            staerkenSchwaechenLayout.Children.Add(staerkenLabel);

            var staerkenList = new ListView {
                Margin = new Thickness(0d, 0d, 0d, 30d),
                HasUnevenRows = true,
                HorizontalOptions = LayoutOptions.Start,
                ItemTemplate = new DataTemplate(CreateStaerkenItem)
            };
            staerkenList.SetBinding(ListView.ItemsSourceProperty, "Gebrauchtwageninfo.Charakterisierung.Staerken");
            staerkenList.SetBinding(VisualElement.MaximumWidthRequestProperty, "MaximumContentWidth");
            staerkenSchwaechenLayout.Children.Add(staerkenList);

            var schwaechenLabel = new Label {
                Text = "Schwächen",
                Style = (Style)FindResource("labelHeaderS")
            };
            staerkenSchwaechenLayout.Children.Add(schwaechenLabel);

            var schwaechenList = new ListView {
                Margin = new Thickness(0d, 0d, 0d, 0d),
                HasUnevenRows = true,
                HorizontalOptions = LayoutOptions.Start,
                ItemTemplate = CreateRedCrossItemTemplate()
            };
            schwaechenList.SetBinding(ListView.ItemsSourceProperty, "Gebrauchtwageninfo.Charakterisierung.Schwaechen");
            schwaechenList.SetBinding(VisualElement.MaximumWidthRequestProperty, "MaximumContentWidth");
            staerkenSchwaechenLayout.Children.Add(schwaechenList);
            rootLayout.Children.Add(staerkenSchwaechenLayout);

            rootLayout.Children.Add(CreateSpacer());

            var modellgeschichteLabel = new Label();
            modellgeschichteLabel.SetBinding(Label.TextProperty, "Gebrauchtwageninfo.LabelModellgeschichte");
            modellgeschichteLabel.Style = (Style)FindResource("labelHeaderS");
            rootLayout.Children.Add(modellgeschichteLabel);

            var modellgeschichteLayout = new VerticalStackLayout {
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0d, 0d, 0d, 40d)
            };
            modellgeschichteLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Gebrauchtwageninfo.Modellgeschichte");
            BindableLayout.SetItemTemplate(modellgeschichteLayout, new DataTemplate(new ModellgeschichteTemplate().LoadDataTemplate));
            rootLayout.Children.Add(modellgeschichteLayout);

            rootLayout.Children.Add(CreateSpacer());

            var pdfGrid = new Grid {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(40d)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(20d))),
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)),
                Padding = new Thickness(20d, 10d, 20d, 40d)
            };
            pdfGrid.SetBinding(VisualElement.IsVisibleProperty, "Gebrauchtwageninfo.PdfLinkVisible");
            var pdfTap = new TapGestureRecognizer();
            pdfTap.SetBinding(TapGestureRecognizer.CommandProperty, "GebrauchtwageninfoPdfCommand");
            pdfGrid.GestureRecognizers.Add(pdfTap);

            var pdfIcon = new Image {
                Source = ImageSource.FromFile("file_pdf"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(pdfIcon, 2);
            Grid.SetColumn(pdfIcon, 0);
            pdfIcon.Behaviors.Add(CreateIconTintBehavior());
            pdfGrid.Children.Add(pdfIcon);

            var pdfLabel = new Label {
                Text = "Gebrauchtwageninfos im Detail",
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(pdfLabel, 0);
            Grid.SetColumn(pdfLabel, 1);
            pdfGrid.Children.Add(pdfLabel);

            var chevronIcon = new Image {
                Source = ImageSource.FromFile("chevronright"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(chevronIcon, 2);
            Grid.SetColumn(chevronIcon, 2);
            chevronIcon.Behaviors.Add(CreateIconTintBehavior());
            pdfGrid.Children.Add(chevronIcon);
            rootLayout.Children.Add(pdfGrid);

            Content = rootLayout;
        }

        /// <summary>
        /// One strength per row as plain text; the red-cross cell is kept for the weaknesses.
        /// </summary>
        private static object CreateStaerkenItem() {
            var label = new Label { Padding = new Thickness(0, 15, 0, 0) };
            // The "." path binds the whole item, so each list entry is shown as its own text.
            label.SetBinding(Label.TextProperty, new Binding("."));
            return new ViewCell { View = label };
        }

        private Border CreateSpacer() {
            // The negative horizontal margin stretches the spacer 20 units past each side of its
            // slot.
            return new Border {
                Style = (Style)FindResource("BorderSpacer"),
                Margin = new Thickness(-20d, 0d)
            };
        }

        private IconTintColorBehavior CreateIconTintBehavior() {
            var behavior = new IconTintColorBehavior();
            // Icons tint black under the light theme and white under the dark one.
            behavior.SetAppThemeColor(IconTintColorBehavior.TintColorProperty, (Color)FindResource("Black"), (Color)FindResource("White"));
            return behavior;
        }

        private object FindResource(string key) {
            if (Resources.TryGetValue(key, out var value)) {
                return value;
            }
            // Falls back to application resources, giving null when there is no current
            // application.
            return Application.Current?.Resources[key];
        }
    }
}
