/*
 * Builds the item template for the defects list: each item becomes an AccordionView whose header
 * shows the component and a subtitle, and whose expandable body lists captioned detail values. The
 * header labels and the affected-model label bind to the item itself. The remaining values bind to
 * LoadedData paths on the accordion. A single "labelExtraLight" style, found by FindLabelStyle, is
 * applied to the subtitle and to every caption.
 */
using Cynolin.AutoDb.App.ContentViews.Base;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Maengel;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.PannenUndMaengel;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail
{
    public partial class PannenMaengelView : ContentView
    {
        private DataTemplate CreateMaengelTemplate()
        {
            // The factory runs once for each item the template is applied to, so every item gets
            // its own accordion and labels; only the looked-up style is shared among them.
            return new DataTemplate(() =>
            {
                // Looked up once per item and reused for the subtitle and all captions; if it is
                // null, those labels keep their default look.
                Style? labelStyle = this.FindLabelStyle();

                AccordionView accordionView = new();
                accordionView.SetValue(AccordionView.ItemFrameColorProperty, Colors.Transparent);
                accordionView.SetValue(Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new Thickness(0, 15, 5, 15));
                // The binding path "." passes the whole item, not one of its properties, to the
                // accordion as its data source.
                accordionView.SetBinding(AccordionView.DataSourceProperty, new Binding("."));
                accordionView.SetValue(AccordionView.HeaderBackgroundColorProperty, Colors.Transparent);

                // Kopfbereich: Bauteil mit Untertitel
                VerticalStackLayout titleLayout = new();
                Label bauteilLabel = new()
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 0, 0, 0)
                };
                // No source is given, so "Bauteil" resolves against the item that the template is
                // bound to.
                bauteilLabel.SetBinding(Label.TextProperty, new Binding("Bauteil"));
                titleLayout.Children.Add(bauteilLabel);

                HorizontalStackLayout subtitleLayout = new();
                Label untertitelLabel = new();
                untertitelLabel.SetBinding(Label.TextProperty, new Binding("Untertitel"));
                untertitelLabel.Style = labelStyle;
                subtitleLayout.Children.Add(untertitelLabel);
                titleLayout.Children.Add(subtitleLayout);

                accordionView.SetValue(AccordionView.TitleViewProperty, titleLayout);

                // Inhaltsbereich: Details zum Mangel
                VerticalStackLayout contentLayout = new() { Margin = new Thickness(0, 10, 0, 0) };

                // Unlike the later captions, this first one has no top margin, so it sits directly
                // under the content's 10-unit top margin.
                Label betroffenesModellCaption = new() { Text = "Betroffenes Modell", Style = labelStyle };
                contentLayout.Children.Add(betroffenesModellCaption);

                Label betroffenesModellLabel = new();
                // This value binds against the item, while every value added through CreateValue
                // binds against the accordion.
                betroffenesModellLabel.SetBinding(Label.TextProperty, new Binding("BetroffenesModell"));
                contentLayout.Children.Add(betroffenesModellLabel);

                // Gives each caption after the first 10 units of top margin to separate it from
                // the preceding value.
                Label CreateCaption(string text) => new()
                {
                    Text = text,
                    Style = labelStyle,
                    Margin = new Thickness(0, 10, 0, 0)
                };

                // Setting the source to the accordion makes paths such as "LoadedData.Baugruppe"
                // resolve against the accordion's own properties instead of the item.
                Label CreateValue(string path)
                {
                    Label valueLabel = new();
                    valueLabel.SetBinding(Label.TextProperty, new Binding(path, source: accordionView));
                    return valueLabel;
                }

                // Each caption is directly followed by its value, so the order of these pairs is
                // the order shown in the expanded body.
                contentLayout.Children.Add(CreateCaption("Betroffene Baugruppe"));
                contentLayout.Children.Add(CreateValue("LoadedData.Baugruppe"));
                contentLayout.Children.Add(CreateCaption("Mangelbeschreibung"));
                contentLayout.Children.Add(CreateValue("LoadedData.Beschreibung"));
                contentLayout.Children.Add(CreateCaption("Bemerkung"));
                contentLayout.Children.Add(CreateValue("LoadedData.Bemerkung"));
                contentLayout.Children.Add(CreateCaption("Reparatur"));
                contentLayout.Children.Add(CreateValue("LoadedData.ReparaturText"));
                contentLayout.Children.Add(CreateCaption("Reparaturkosten"));
                contentLayout.Children.Add(CreateValue("LoadedData.ReperaturkostenText"));
                contentLayout.Children.Add(CreateCaption("Kulanz"));
                contentLayout.Children.Add(CreateValue("LoadedData.KulanzText"));
                contentLayout.Children.Add(CreateCaption("Km-Stand bei Mangel"));
                contentLayout.Children.Add(CreateValue("LoadedData.KmStandFormatiert"));
                contentLayout.Children.Add(CreateCaption("Motor Kraftstoff"));
                contentLayout.Children.Add(CreateValue("LoadedData.Motorart"));
                contentLayout.Children.Add(CreateCaption("Leistung in Kw"));
                contentLayout.Children.Add(CreateValue("LoadedData.Leistung"));
                contentLayout.Children.Add(CreateCaption("Hubraum"));
                contentLayout.Children.Add(CreateValue("LoadedData.Hubraum"));

                accordionView.SetValue(AccordionView.AccordionContentViewProperty, contentLayout);

                return accordionView;
            });
        }

        /// <summary>
        /// Looks in this view's resources first, so an entry there takes precedence over one in the
        /// application's resources. Returns null when neither dictionary has the key, when
        /// Application.Current is null, or when the stored value is not a Style, because "as"
        /// yields null instead of throwing.
        /// </summary>
        private Style? FindLabelStyle()
        {
            if (this.Resources.TryGetValue("labelExtraLight", out object? style))
                return style as Style;

            if (Application.Current is not null && Application.Current.Resources.TryGetValue("labelExtraLight", out style))
                return style as Style;

            return null;
        }
    }
}
