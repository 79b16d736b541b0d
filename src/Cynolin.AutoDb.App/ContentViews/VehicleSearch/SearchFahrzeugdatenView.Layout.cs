/*
 * Builds the vehicle-data search panel in code, with bindings resolved against the view model set
 * as binding context. It has a free-text entry, popup buttons for brand, series and generation, a
 * current-models checkbox, one row per filter and a reset button, stacked vertically.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls;

namespace Cynolin.AutoDb.App.ContentViews.VehicleSearch;

public partial class SearchFahrzeugdatenView : ContentView
{
    private void InitializeComponent()
    {
        #region Freitext

        var freitextEntry = new Entry { Placeholder = VehicleSearchContentView.PlaceholderString };
        freitextEntry.SetBinding(Entry.TextProperty, new Binding(nameof(VehicleSearchPageViewModel.Freitext), BindingMode.TwoWay));

        var textEntryChangedBehavior = new EventToCommandBehavior { EventName = nameof(Entry.TextChanged) };
        textEntryChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, nameof(VehicleSearchPageViewModel.TextEntryChangedCommand));
        freitextEntry.Behaviors.Add(textEntryChangedBehavior);

        #endregion

        #region Marke

        var markeButton = new Button();
        markeButton.SetBinding(Button.CommandProperty, nameof(VehicleSearchPageViewModel.MarkenPopupCommand));
        markeButton.SetBinding(Button.TextProperty, "SelectedMarke.Bezeichnung");

        #endregion

        #region Baureihe

        var baureiheButton = new Button();
        baureiheButton.SetBinding(Button.CommandProperty, nameof(VehicleSearchPageViewModel.BaureihenPopupCommand));
        baureiheButton.SetBinding(Button.TextProperty, new Binding("SelectedBaureihe.Bezeichnung") { TargetNullValue = "Alle Baureihen" });

        #endregion

        #region BaureiheGeneration

        var generationButton = new Button();
        generationButton.SetBinding(Button.CommandProperty, nameof(VehicleSearchPageViewModel.BaureiheGenerationenPopupCommand));
        generationButton.SetBinding(Button.TextProperty, new Binding("SelectedBaureiheGeneration.DisplayName") { TargetNullValue = "Alle Baureihengenerationen" });

        #endregion

        #region AktuelleModelle

        var aktuelleModelleCheckBox = new CheckBox();
        aktuelleModelleCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(VehicleSearchPageViewModel.AktuelleModelle), BindingMode.TwoWay));

        var aktuelleModelleLayout = new HorizontalStackLayout
        {
            Children = { aktuelleModelleCheckBox, new Label { Text = "Aktuelle Modelle", VerticalOptions = LayoutOptions.Center } }
        };

        #endregion

        #region Zuruecksetzen

        var resetButton = new Button { Text = "ZURÜCKSETZEN" };
        resetButton.SetBinding(Button.CommandProperty, nameof(VehicleSearchPageViewModel.FilterResetFahrzeugdatenCommand));

        #endregion

        this.Content = new VerticalStackLayout
        {
            Children =
            {
                freitextEntry,
                markeButton,
                baureiheButton,
                generationButton,
                aktuelleModelleLayout,
                CreateFilterButton("Preis", nameof(VehicleSearchPageViewModel.PreisPopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterPreis)),
                CreateFilterButton("Kosten pro Monat", nameof(VehicleSearchPageViewModel.KostenProMonatPopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterKostenProMonat)),
                CreateFilterButton("Aufbau", nameof(VehicleSearchPageViewModel.AufbauPopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterAufbau), nameof(VehicleSearchPageViewModel.HighlightAnzFilterAufbau)),
                CreateFilterButton("Fahrzeugklasse", nameof(VehicleSearchPageViewModel.FahrzeugklassePopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterFahrzeugklasse), nameof(VehicleSearchPageViewModel.HighlightAnzFilterFahrzeugklasse)),
                CreateFilterButton("Verbrauch", nameof(VehicleSearchPageViewModel.VerbrauchPopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterVerbrauch)),
                CreateFilterButton("Reichweite", nameof(VehicleSearchPageViewModel.ReichweitePopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterReichweite)),
                CreateFilterButton("Getriebeart", nameof(VehicleSearchPageViewModel.GetriebeartPopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterGetriebeart), showHighlightIndicator: false),
                CreateFilterButton("Antriebsart", nameof(VehicleSearchPageViewModel.AntriebsartPopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterAntriebsart), nameof(VehicleSearchPageViewModel.HighlightAnzFilterAntriebsart)),
                CreateFilterButton("Motorart", nameof(VehicleSearchPageViewModel.MotorartPopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterMotorart), nameof(VehicleSearchPageViewModel.HighlightAnzFilterMotorart)),
                CreateFilterButton("Leistung", nameof(VehicleSearchPageViewModel.LeistungPopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterLeistung)),
                CreateFilterButton("Schadstoffklasse", nameof(VehicleSearchPageViewModel.SchadstoffklassePopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterSchadstoffklasse), nameof(VehicleSearchPageViewModel.HighlightAnzFilterSchadstoffklasse)),
                CreateFilterButton("Abgasreinigung", nameof(VehicleSearchPageViewModel.AbgasreinigungPopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterAbgasreinigung), nameof(VehicleSearchPageViewModel.HighlightAnzFilterAbgasreinigung)),
                CreateFilterButton("CO²", nameof(VehicleSearchPageViewModel.Co2PopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterCo2)),
                CreateFilterButton("Türen", nameof(VehicleSearchPageViewModel.TuerenPopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterTueren), nameof(VehicleSearchPageViewModel.HighlightAnzFilterTueren)),
                CreateFilterButton("Sitze", nameof(VehicleSearchPageViewModel.SitzePopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterSitze), nameof(VehicleSearchPageViewModel.HighlightAnzFilterSitze)),
                CreateFilterButton("Anhängelast gebremst", nameof(VehicleSearchPageViewModel.AnhaengelastGebremstPopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterAnhaengelastGebremst)),
                CreateFilterButton("Anhängelast ungebremst", nameof(VehicleSearchPageViewModel.AnhaengelastUngebremstPopupCommand), nameof(VehicleSearchPageViewModel.HighlightFilterAnhaengelastUngebremst)),
                resetButton,
            }
        };
    }

    /// <summary>
    /// Builds one filter row: a button with the popup's name, bound to the popup command, bold while
    /// the highlight property is true, then an optional count label and an optional dot indicator, in
    /// that order.
    /// </summary>
    private static View CreateFilterButton(string text, string commandPath, string highlightPath, string? highlightCountPath = null, bool showHighlightIndicator = true)
    {
        var button = new Button { Text = text };
        button.SetBinding(Button.CommandProperty, commandPath);

        // The bold font applies only while the highlight value equals true, and reverts once it
        // stops matching.
        var highlightTrigger = new DataTrigger(typeof(Button))
        {
            Binding = new Binding(highlightPath),
            Value = true
        };
        highlightTrigger.Setters.Add(new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold });
        button.Triggers.Add(highlightTrigger);

        var layout = new HorizontalStackLayout { Children = { button } };

        // Only filters passed a count path, such as Aufbau, get a count label; Preis gets none.
        if (highlightCountPath != null)
        {
            var countLabel = new Label();
            countLabel.SetBinding(Label.TextProperty, highlightCountPath);
            layout.Children.Add(countLabel);
        }

        // Getriebeart passes false and so has no dot. Elsewhere the dot shares the trigger's
        // highlight path, so it shows exactly while the text is bold.
        if (showHighlightIndicator)
        {
            var indicator = new BoxView { WidthRequest = 8, HeightRequest = 8 };
            indicator.SetBinding(VisualElement.IsVisibleProperty, highlightPath);
            layout.Children.Add(indicator);
        }

        return layout;
    }
}
