/*
 * Holds the state of a vehicle search. VehicleSearchFahrzeugdatenModel keeps the free text, the
 * chosen brand, series, generation and variant, a new-cars-only switch, a selected vehicle and the
 * filter criteria. VehicleSearchModelKriterien splits the filters into string-list selections and
 * numeric ranges. Each range is a VehicleSearchModelKriterienValues holding Min and Max.
 */
using Cynolin.AutoDb.Models.Apil.BaseData.BaureiheGenerationen;
using Cynolin.AutoDb.Models.Apil.BaseData.Baureihen;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;
using Cynolin.AutoDb.Models.Apil.BaseData.Suche;
using Cynolin.AutoDb.Models.Apil.BaseData.Varianten;

namespace Cynolin.AutoDb.Models.App.VehicleSearch;

public class VehicleSearchFahrzeugdatenModel
{
    /// <summary>
    /// Created up front so code can set filters without a null check on Kriterien.
    /// </summary>
    public VehicleSearchModelKriterien Kriterien { get; set; } = new VehicleSearchModelKriterien();
    
    public string Freitext { get; set; }
    
    public Marke Marke { get; set; }
    public Baureihe Baureihe { get; set; }
    public BaureiheGeneration BaureiheGeneration { get; set; }
    public ModellMitVariante ModellMitVariante { get; set; }
    public bool NurNeuwagen { get; set; }

    public Fahrzeuge Fahrzeug { get; set; }

    public bool IsDirty { get; set; }
}

public class VehicleSearchModelKriterien
{
    /// <summary>
    /// These string lists start null rather than empty, so code reading them has to check for null
    /// before iterating.
    /// </summary>
    public List<string> Fahrzeugklassen { get; set; }
    public List<string> Aufbau { get; set; }
    public List<string> Tueren { get; set; }
    public List<string> Getriebearten { get; set; }
    public List<string> Motorarten { get; set; }
    public List<string> Schadstoffklassen { get; set; }
    public List<string> Abgasreinigungen { get; set; }
    public List<string> Antriebsart { get; set; }
    /// <summary>
    /// Nullable, so it holds three states: null, true or false.
    /// </summary>
    public bool? Schiebetueren { get; set; }
    public List<string> Sitze { get; set; }
    
    /// <summary>
    /// Every range object is created up front, so its Min and Max can be read without a null check
    /// on the range.
    /// </summary>
    public VehicleSearchModelKriterienValues AnhaengerlastGebremst { get; set; } = new VehicleSearchModelKriterienValues();
    public VehicleSearchModelKriterienValues AnhaengerlastUngebremst { get; set; } = new VehicleSearchModelKriterienValues();
    public VehicleSearchModelKriterienValues Co2Austoss { get; set; } = new VehicleSearchModelKriterienValues();
    public VehicleSearchModelKriterienValues Fahrzeugpreis { get; set; } = new VehicleSearchModelKriterienValues();
    public VehicleSearchModelKriterienValues KostenProMonat { get; set; } = new VehicleSearchModelKriterienValues();
    public VehicleSearchModelKriterienValues KfzSteuer { get; set; } = new VehicleSearchModelKriterienValues();
    public VehicleSearchModelKriterienValues KofferaumVolumen { get; set; } = new VehicleSearchModelKriterienValues();
    public VehicleSearchModelKriterienValues LeistungKw { get; set; } = new VehicleSearchModelKriterienValues();
    public VehicleSearchModelKriterienValues ReichweiteElektrisch { get; set; } = new VehicleSearchModelKriterienValues();
    public VehicleSearchModelKriterienValues Verbrauch { get; set; } = new VehicleSearchModelKriterienValues();
}

public class VehicleSearchModelKriterienValues
{
    /// <summary>
    /// Both bounds start at int.MinValue rather than 0, so a bound set to 0 stays distinguishable
    /// from one never set.
    /// </summary>
    public int Min { get; set; } = int.MinValue;
    public int Max { get; set; } = int.MinValue;
}
