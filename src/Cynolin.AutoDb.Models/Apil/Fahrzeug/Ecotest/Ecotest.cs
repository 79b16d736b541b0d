using Cynolin.AutoDb.Models.Apil.Base;

namespace Cynolin.AutoDb.Models.Apil.Fahrzeug.Ecotest;

public class EcotestResult : CynolinResultBase
{
    public EcotestData Data { get; set; }
}

public class EcotestData
{
    public List<BaureiheTest> BaureiheTests { get; set; }
}

/// <summary>
/// One ecotest; AutotestBeurteilung is its verdict text.
/// </summary>
public class BaureiheTest
{
    public int KfzId { get; set; }
    public string AutotestBeurteilung { get; set; }
    public DateTime? TestDatum { get; set; }
    public TestObjekt TestObjekt { get; set; }

    /// <summary>
    /// Month and year of the test, e.g. "03/2021"; empty without a date.
    /// </summary>
    public string FormattedTestDatum => TestDatum?.ToString("MM/yyyy") ?? string.Empty;
}

/// <summary>
/// Results of the tested vehicle; the values arrive as display text.
/// </summary>
public class TestObjekt
{
    public Datenblatt Datenblatt { get; set; }
    public string RatingStarImageUrl { get; set; }
    public string EcoRatingPoints { get; set; }
    public string SchadstoffPunkte { get; set; }
    public string Co2Punkte { get; set; }
    public string PEMSText { get; set; }
    public string HerstellerVerbrauchGesamt { get; set; }
    public string CynolinVerbrauchGesamt { get; set; }
    public string CynolinCo2 { get; set; }
    public string CynolinHc { get; set; }
    public string CynolinCo { get; set; }
    public string CynolinNox { get; set; }
    public string CynolinPm { get; set; }
    public string CynolinPn { get; set; }
    public string Leistung { get; set; }
    public string Hubraum { get; set; }
    public string Motorart { get; set; }
}

/// <summary>
/// TextCynolinVerbrauch holds "innerorts / außerorts / Autobahn" and TextCo2Ausstoss the
/// manufacturer's value followed by its unit; both are set whenever the sheet is. The app splits
/// them into the single values.
/// </summary>
public class Datenblatt
{
    public string TextCynolinVerbrauch { get; set; }
    public string TextCo2Ausstoss { get; set; }
    public string Steuerklasse { get; set; }
    public string Drehmoment { get; set; }

    public string CynolinVerbrauchInnerorts { get; set; }
    public string CynolinVerbrauchAußerorts { get; set; }
    public string CynolinVerbrauchAutobahn { get; set; }
    public string HerstellerCo2Ausstoss { get; set; }
}
