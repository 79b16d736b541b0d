/*
 * Describes reported defects. MaengelResult wraps MaengelData, whose Maengel list holds one entry
 * per defect with vehicle identification, component, mileage, repair state, costs and Kulanz
 * details. MaengelData also inherits members from DataBase, and the NotMapped properties turn the
 * raw fields into display text.
 */
using Cynolin.AutoDb.Models.Apil.Base;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cynolin.AutoDb.Models.Apil.Fahrzeug.Maengel;

public class MaengelResult : CynolinResultBase
{
    public MaengelData Data { get; set; }
}

public class MaengelData : DataBase
{
    public List<Maengel> Maengel { get; set; }
}

public class Maengel
{
    public int MangelId { get; set; }
    public string Bauteil { get; set; }
    public int Baujahr { get; set; }
    public string Marke { get; set; }
    public string Modell { get; set; }
    public string Motorart { get; set; }
    public string Karosserie { get; set; }
    public string Hubraum { get; set; }
    public string Leistung { get; set; }
    public string Baugruppe { get; set; }
    public string Beschreibung { get; set; }
    public int KmStand { get; set; }
    public bool Behoben { get; set; }
    public string Bemerkung { get; set; }
    public string Reperaturkosten { get; set; }
    public bool Kulanz { get; set; }
    public string Abhilfe { get; set; }
    public string Kulanzhoehe { get; set; }
    public int FahrzeugId { get; set; }
    public string MarkeSlug { get; set; }
    public string BaureiheSlug { get; set; }
    public string BaureihengenerationSlug { get; set; }

    /// <summary>
    /// Null parts render as empty, so a missing Motorart leaves a trailing " - ".
    /// </summary>
    [NotMapped]
    public string Untertitel => $"{Marke} {Modell}, {Baujahr} - {Motorart}";

    [NotMapped]
    public string BetroffenesModell => $"{Marke} {Modell}, {Baujahr}";

    [NotMapped]
    public string ReparaturText => Behoben ? "Ja" : "Nein";

    /// <summary>
    /// The text "0" and a null or empty value all give "Keine Angabe". Any other value, such as
    /// "250 Euro", is shown as received.
    /// </summary>
    [NotMapped]
    public string ReperaturkostenText => Reperaturkosten == "0" || string.IsNullOrEmpty(Reperaturkosten) ? "Keine Angabe" : Reperaturkosten;

    [NotMapped]
    public string KulanzText => Kulanz ? "Ja" : "Nein";

    /// <summary>
    /// The n format uses the current culture's group separator and its default decimal digits, so
    /// 120000 becomes "120.000,00" under German culture.
    /// </summary>
    [NotMapped] 
    public string KmStandFormatiert => $"{KmStand:n}";
}
