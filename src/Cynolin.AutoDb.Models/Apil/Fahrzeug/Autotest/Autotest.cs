using Cynolin.AutoDb.Models.Apil.Base;
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.Models.Apil.Fahrzeug.Autotest;

public class AutotestResult : CynolinResultBase
{
    public AutotestData Data { get; set; }
}

/// <summary>
/// The road tests of the vehicle's series; KfzId tells which vehicle each one tested.
/// </summary>
public class AutotestData
{
    public List<BaureiheTest> BaureiheTests { get; set; }
}

/// <summary>
/// One road test. Whenever Noten is set, TestObjekt and Zielgruppenbewertung are set too; the
/// colours are filled in by the app.
/// </summary>
public class BaureiheTest
{
    public int KfzId { get; set; }
    public List<Noten> Noten { get; set; }
    public TestObjekt TestObjekt { get; set; }
    public Zielgruppenbewertung Zielgruppenbewertung { get; set; }

    /// <summary>
    /// Copied by the app from the grade named "Autokosten".
    /// </summary>
    public string Autokosten { get; set; }
    public Color AutokostenNoteFarbe { get; set; }

    /// <summary>
    /// False only on the last entry of a list, so no separator is drawn below it.
    /// </summary>
    public bool IsNotLast { get; set; } = true;
}

/// <summary>
/// A grade with its sub-grades; Unterkategorien is never null. Lower numbers are better.
/// </summary>
public class Noten
{
    public string Bezeichnung { get; set; }
    public string Note { get; set; }
    public double? NoteZahl { get; set; }
    public Color NoteFarbe { get; set; }
    public List<Unterkategorie> Unterkategorien { get; set; }
}

public class Unterkategorie
{
    public string Bezeichnung { get; set; }
    public string Note { get; set; }
    public double? NoteZahl { get; set; }
    public Color NoteFarbe { get; set; }
}

/// <summary>
/// The tested vehicle; DokumentExt names the test report PDF, whose address the app keeps in PdfUrl.
/// </summary>
public class TestObjekt
{
    public double? Gesamtnote { get; set; }
    public Color FarbeGesamtnote { get; set; }
    public string Fazit { get; set; }
    public string DokumentExt { get; set; }
    public string PdfUrl { get; set; }
    public List<string> Staerken { get; set; }
    public List<string> Schwaechen { get; set; }
}

/// <summary>
/// Grades per target group, each with the colour the app assigns to it.
/// </summary>
public class Zielgruppenbewertung
{
    public double? Sportlichkeit { get; set; }
    public double? Familien { get; set; }
    public double? Senioren { get; set; }
    public double? Preisleistung { get; set; }
    public double? City { get; set; }
    public double? Transport { get; set; }
    public double? Langstrecken { get; set; }

    public Color NoteFarbeSportlichkeit { get; set; }
    public Color NoteFarbeFamilien { get; set; }
    public Color NoteFarbeSenioren { get; set; }
    public Color NoteFarbePreisleistung { get; set; }
    public Color NoteFarbeCity { get; set; }
    public Color NoteFarbeTransport { get; set; }
    public Color NoteFarbeLangstrecken { get; set; }
}
