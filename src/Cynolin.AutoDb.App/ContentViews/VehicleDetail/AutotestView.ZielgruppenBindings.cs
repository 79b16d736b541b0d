/*
 * Builds the data bindings for the target-group rating part of the autotest view. Each static
 * property returns a Binding whose path is the shared rating path plus one Zielgruppenbewertung
 * property name. Most groups have two bindings, a NoteFarbe one and a value one.
 */
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Autotest;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class AutotestView : ContentView
{
    private const string ZielgruppenbewertungPath = "Autotests.LoadedAutotest.Zielgruppenbewertung";

    /// <summary>
    /// Joins the prefix and name with a dot, so "City" yields
    /// "Autotests.LoadedAutotest.Zielgruppenbewertung.City". Using nameof means a renamed model
    /// property breaks the build instead of the binding.
    /// </summary>
    private static Binding ZielgruppenBinding(string property) =>
        new Binding($"{ZielgruppenbewertungPath}.{property}");

    /// <summary>
    /// Each read of these properties creates a new Binding.
    /// </summary>
    private static Binding FamilienBinding => ZielgruppenBinding(nameof(Zielgruppenbewertung.Familien));

    /// <summary>
    /// NoteFarbe bindings sit beside their group's value binding; keep each pair together when
    /// adding a group.
    /// </summary>
    private static Binding NoteFarbeCityBinding => ZielgruppenBinding(nameof(Zielgruppenbewertung.NoteFarbeCity));

    private static Binding CityBinding => ZielgruppenBinding(nameof(Zielgruppenbewertung.City));

    private static Binding NoteFarbeSeniorenBinding => ZielgruppenBinding(nameof(Zielgruppenbewertung.NoteFarbeSenioren));

    private static Binding SeniorenBinding => ZielgruppenBinding(nameof(Zielgruppenbewertung.Senioren));

    private static Binding NoteFarbeLangstreckenBinding => ZielgruppenBinding(nameof(Zielgruppenbewertung.NoteFarbeLangstrecken));

    private static Binding LangstreckenBinding => ZielgruppenBinding(nameof(Zielgruppenbewertung.Langstrecken));

    private static Binding NoteFarbeTransportBinding => ZielgruppenBinding(nameof(Zielgruppenbewertung.NoteFarbeTransport));

    private static Binding TransportBinding => ZielgruppenBinding(nameof(Zielgruppenbewertung.Transport));

    private static Binding NoteFarbeSportlichkeitBinding => ZielgruppenBinding(nameof(Zielgruppenbewertung.NoteFarbeSportlichkeit));

    private static Binding SportlichkeitBinding => ZielgruppenBinding(nameof(Zielgruppenbewertung.Sportlichkeit));
}
