/*
 * Builds the data bindings for the ECO test view's elements, each a path resolved against the view
 * model in the binding context. Every method returns a new Binding, so each target element gets
 * its own instance.
 */
using Microsoft.Maui.Controls;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

/// <summary>
/// Represents an ECO test view that displays test results and fuel consumption data.
/// Its elements bind to a <see cref="VehicleDetailPageViewModel"/>.
/// </summary>
public partial class EcotestView : ContentView
{
    /// <summary>
    /// Dotted paths are walked property by property from the binding context, and string paths are
    /// matched by name only at run time, so renaming a property in the Fazit type breaks them
    /// silently.
    /// </summary>
    private static Binding FazitDynamicBinding() => new( "Fazit.FazitDynamic" );

    private static Binding ShowFazitBinding() => new( "Fazit.ShowFazit" );

    /// <summary>
    /// nameof keeps this path in step with the view model property if that property is renamed,
    /// unlike the literal paths.
    /// </summary>
    private static Binding MaximumContentWidthBinding() => new( nameof( VehicleDetailPageViewModel.MaximumContentWidth ) );

    private static Binding ShowMehrLesenBinding() => new( "Fazit.ShowMehrLesen" );

    private static Binding FazitMehrlesenCommandBinding() => new( nameof( VehicleDetailPageViewModel.FazitMehrlesenCommand ) );

    private static Binding MehrLesenIconBinding() => new( "Fazit.MehrLesenIcon" );

    private static Binding MehrLesenNameBinding() => new( "Fazit.MehrLesenName" );

    private static Binding RatingStarImageUrlBinding() => new( "BaureiheEcoTest.TestObjekt.RatingStarImageUrl" );

    private static Binding EcoRatingPointsBinding() => new( "BaureiheEcoTest.TestObjekt.EcoRatingPoints" );

    private static Binding SchadstoffPunkteBinding() => new( "BaureiheEcoTest.TestObjekt.SchadstoffPunkte" );

    private static Binding Co2PunkteBinding() => new( "BaureiheEcoTest.TestObjekt.Co2Punkte" );

    private static Binding PEMSTextBinding() => new( "BaureiheEcoTest.TestObjekt.PEMSText" );

    private static Binding FormattedTestDatumBinding() => new( "BaureiheEcoTest.FormattedTestDatum" );

    private static Binding HerstellerVerbrauchGesamtBinding() => new( "BaureiheEcoTest.TestObjekt.HerstellerVerbrauchGesamt" );

    private static Binding CynolinVerbrauchGesamtBinding() => new( "BaureiheEcoTest.TestObjekt.CynolinVerbrauchGesamt" );

    /// <summary>
    /// The Datenblatt paths go one level deeper than the other consumption values, and each name
    /// must match the property exactly, including the ß in the next path.
    /// </summary>
    private static Binding CynolinVerbrauchInnerortsBinding() => new( "BaureiheEcoTest.TestObjekt.Datenblatt.CynolinVerbrauchInnerorts" );

    private static Binding CynolinVerbrauchAußerortsBinding() => new( "BaureiheEcoTest.TestObjekt.Datenblatt.CynolinVerbrauchAußerorts" );

    private static Binding CynolinVerbrauchAutobahnBinding() => new( "BaureiheEcoTest.TestObjekt.Datenblatt.CynolinVerbrauchAutobahn" );
}
