/*
 * Aggregates everything shown for one vehicle: details, technical data groups, test results,
 * costs, breakdown and recall data, defects, used-car info, brand, image assets and comparison
 * colors. Each part is a separately settable property. FullyLoaded is a flag kept beside them, and
 * nothing in this class sets it.
 */
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Autotest;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Crashtest;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Details;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Ecotest;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Gebrauchtwageninfos;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Kosten;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Maengel;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.PannenUndMaengel;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Rueckrufe;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.TechnischeDaten;
using Cynolin.AutoDb.Models.App.Comparison;

namespace Cynolin.AutoDb.Models.App.Fahrzeug;

public class FahrzeugModel
{
    public int Id { get; set; }
    public FahrzeugDetails Details { get; set; }
    public List<TechnischeDatenGruppen> TechnischeDatenGruppen { get; set; }
    /// <summary>
    /// Written in full because the Autotest and Ecotest namespaces are both imported and each
    /// supplies a BaureiheTest.
    /// </summary>
    public List<Cynolin.AutoDb.Models.Apil.Fahrzeug.Autotest.BaureiheTest> Autotest { get; set; }
    public KostenBase Kosten { get; set; }
    public List<Cynolin.AutoDb.Models.Apil.Fahrzeug.Ecotest.BaureiheTest> Ecotest { get; set; }
    /// <summary>
    /// Qualified because Crashtest here names both a namespace and the class inside it.
    /// </summary>
    public Cynolin.AutoDb.Models.Apil.Fahrzeug.Crashtest.Crashtest Crashtest { get; set; }
    /// <summary>
    /// Uses the PannenUndMaengelData from the PannenUndMaengel namespace, which is the one imported
    /// here.
    /// </summary>
    public PannenUndMaengelData PannenUndMaengel { get; set; }
    public RueckrufeData Rueckrufe { get; set; }

    public Marke Marke { get; set; }
    
    public FahrzeugAssetUrlModel Assets { get; set; }

    public bool FullyLoaded { get; set; }

    public ComparisonColorSettings ColorSettings { get; set; }

    public List<Maengel> Maengel { get; set; }
    public GebrauchtwagenData Gebrauchtwageninfo { get; set; }
}
