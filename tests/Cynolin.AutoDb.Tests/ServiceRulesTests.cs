/*
 * Checks services that work without a backend or a phone. AssetUrlService builds image addresses
 * from AssetSettings. ComparisonTableService turns vehicles into comparison groups and sets their
 * row sizes. DisplayService converts display pixels into device-independent sizes. Each test
 * builds its service directly, except the one AssetUrlService shared by all cases of the URL
 * theory.
 */
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Kosten;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.TechnischeDaten;
using Cynolin.AutoDb.Models.App.Comparison;
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Cynolin.AutoDb.Models.Configuration;
using Cynolin.AutoDb.Services.Base;
using Cynolin.AutoDb.Services.Comparison;
using Cynolin.AutoDb.Services.Ui;
using Microsoft.Extensions.Options;
using Xunit;

namespace Cynolin.AutoDb.Tests;

/// <summary>
/// Rules of the services that need neither server nor phone: asset addresses, the comparison table
/// and the display arithmetic.
/// </summary>
public class ServiceRulesTests
{
    /// <summary>
    /// Short, distinct setting values make each part easy to spot in the expected addresses: base
    /// URL, settings prefix with width, path, then file name.
    /// </summary>
    private static readonly AssetUrlService Assets = new(Options.Create(new AssetSettings
    {
        Url = "http://h/assets/", FahrzeugImageSettings = "s_", FahrzeugImageWidthPreview = "400",
        FahrzeugImageWidthDetail = "1200", FahrzeugImagePath = "/fz/", FahrzeugImage360Path = "360/",
        MarkeImageSettings = "m_", MarkeImagePath = "/marken/", CrashtestImageSettings = "c_",
        CrashtestImagePath = "/crash/"
    }));

    /// <summary>
    /// As the rows show, a brand name with or without "_gross" maps to the same .jpeg file, and
    /// crash test names lose "_gross" with no extension added. 360 names are rewritten by
    /// FilenameImage360 before the address is built.
    /// </summary>
    [Theory]
    [InlineData("fahrzeug", "a.jpg", "http://h/assets/s_400/fz/a.jpg")]
    [InlineData("fahrzeugDetail", "a.jpg", "http://h/assets/s_1200/fz/a.jpg")]
    [InlineData("marke", "alvaro_gross", "http://h/assets/m_/marken/alvaro.jpeg")]
    [InlineData("marke", "alvaro", "http://h/assets/m_/marken/alvaro.jpeg")]
    [InlineData("crashtest", "c1_gross", "http://h/assets/c_/crash/c1")]
    [InlineData("360", "lumen-2-x-8-y.jpg", "http://h/assets/360/lumen-9-x-9-y.jpg")]
    [InlineData("360", "lumen-9-x.jpg", "http://h/assets/360/lumen-9-x.jpg")]
    public void AssetUrls_SetzenTeileZusammen(string art, string name, string erwartet)
    {
        // The default arm serves the "360" rows.
        var url = art switch
        {
            "fahrzeug" => Assets.BuildFahrzeugImageUrl(name, false),
            "fahrzeugDetail" => Assets.BuildFahrzeugImageUrl(name, true),
            "marke" => Assets.BuildMarkeImageUrl(name),
            "crashtest" => Assets.BuildCrashtestImageUrl(name),
            _ => Assets.BuildImage360Url(Assets.FilenameImage360(name))
        };

        Assert.Equal(erwartet, url);
    }

    /// <summary>
    /// GroupBy keeps the groups in the order they first appear, so the tests control the group
    /// order.
    /// </summary>
    private static FahrzeugModel Auto(params (string Gruppe, string Name, string Wert)[] daten) => new()
    {
        TechnischeDatenGruppen = daten.GroupBy(d => d.Gruppe).Select(g => new TechnischeDatenGruppen
        {
            Name = g.Key,
            TechnischeDaten = g.Select(d => new TechnischeDaten { Name = d.Name, Wert = d.Wert }).ToList()
        }).ToList()
    };

    [Fact]
    public void Vergleich_ErstesAutoBestimmtZeilenLeereFallenWeg()
    {
        // The first car decides the rows. Its "-" and empty values are dropped, so "Hubraum" and
        // the whole "Maße" group disappear, and the second car's "Zylinder" is never shown.
        var erstes = Auto(("Motor", "Leistung", "100 kW"), ("Motor", "Hubraum", "-"), ("Maße", "Länge", ""));
        var zweites = Auto(("Motor", "Leistung", "150 kW"), ("Motor", "Zylinder", "4"));
        zweites.Kosten = new KostenBase { KfzSteuer = "120 Euro", Kosten = [new KostenLaufzeit { ProMonat = "500" }] };

        var gruppen = new ComparisonTableService().MapFahrzeugModelToComparisonData([erstes, zweites]).ToList();

        Assert.Equal(["Motor", "Laufende Kosten", "Allgemeine Kosten"], gruppen.Select(g => g.Name));
        var motor = Assert.Single(gruppen[0].DataRows);
        Assert.Equal("Leistung", motor.Name);
        Assert.Equal(["100 kW", "150 kW"], motor.EntriesPerCar.Select(e => e.Value));
        // The cost groups follow the technical ones. A car without costs gets an empty value, so
        // its entry is just " €", while "500" becomes "500 €".
        Assert.Equal([" €", "500 €"], gruppen[1].DataRows.Single(r => r.Name == "Gesamt pro Monat").EntriesPerCar.Select(e => e.Value));
        Assert.Equal([" €", "120 €"], gruppen[2].DataRows.Single(r => r.Name == "KFZ-Steuer pro Jahr").EntriesPerCar.Select(e => e.Value));
    }

    [Fact]
    public void Vergleich_OhneTechnischeDatenDesErstenAutosAbgelehnt()
    {
        var service = new ComparisonTableService();
        // An empty list, or a first vehicle without technical data, is refused with
        // ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => service.MapFahrzeugModelToComparisonData([]));
        Assert.Throws<ArgumentNullException>(() => service.MapFahrzeugModelToComparisonData([new FahrzeugModel(), Auto(("M", "L", "1"))]));
        // A later vehicle without technical data only gets empty entries.
        var zeile = service.MapFahrzeugModelToComparisonData([Auto(("M", "L", "1")), new FahrzeugModel()]).Single().DataRows.Single();
        // A later vehicle without technical data is not refused; it only gets a null entry in each
        // row.
        Assert.Equal(["1", null], zeile.EntriesPerCar.Select(e => e.Value));
    }

    [Fact]
    public void Vergleich_ZeilenhoeheWaechstMitLangemNamenUndWert()
    {
        var gruppe = new ComparisonDataGroup
        {
            DataRows =
            [
                new ComparisonDataRow { Name = new string('n', 45), EntriesPerCar = [new() { Value = "kurz" }, new() { Value = new string('w', 20) }] },
                new ComparisonDataRow { Name = "Kurz", EntriesPerCar = [new() { Value = null }] }
            ]
        };

        new ComparisonTableService().SetContentSizesForTechnicalData([gruppe], 120, 10, 20);

        // 56 + 2 lines for the name + 1 line for the longest value; the short row keeps 56.
        Assert.Equal([86d, 56d], gruppe.DataRows.Select(r => r.RowHeight));
        // The content height is the sum of the row heights: 86 + 56 = 142.
        Assert.Equal(142, gruppe.ContentHeight);
        Assert.Equal(120, gruppe.ColumnWidth);
    }

    [Theory]
    [InlineData(DisplayOrientation.Portrait, 360, 780)]
    [InlineData(DisplayOrientation.Landscape, 780, 360)]
    public void Display_RechnetInDipJeNachAusrichtung(DisplayOrientation ausrichtung, double breite, double hoehe)
    {
        // The size is given in pixels at density 3, so 360 × 3 pixels comes back as 360.
        var info = new DisplayInfo(breite * 3, hoehe * 3, 3, ausrichtung, DisplayRotation.Rotation0);
        IDisplayService service = new DisplayService();

        Assert.Equal(breite, service.CalculateRestWidth(info));
        Assert.Equal(hoehe - 20, service.CalculateRestHeight(info, 20));
        // The portrait size stays the same whichever way the phone is held.
        Assert.Equal(760, service.CalculateRestHeightForPortrait(info, 20));
        // The portrait width is the shorter side, 360, with 0 subtracted; the portrait height
        // above is the longer side, 780, minus 20.
        Assert.Equal(360, service.CalculateRestWidthForPortrait(info, 0));
    }
}
