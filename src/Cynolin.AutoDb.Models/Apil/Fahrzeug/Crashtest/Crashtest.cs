using Cynolin.AutoDb.Models.Apil.Base;

namespace Cynolin.AutoDb.Models.Apil.Fahrzeug.Crashtest;

public class CrashtestResult : CynolinResultBase
{
    public Crashtest Data { get; set; }
}

/// <summary>
/// A crash test; WeitereBilder and BereichErgebnisse are never null.
/// </summary>
public class Crashtest
{
    public string Fazit { get; set; }
    public string RatingStarImageUrl { get; set; }
    public List<WeiteresBild> WeitereBilder { get; set; }
    public List<BereichErgebnis> BereichErgebnisse { get; set; }
}

/// <summary>
/// A further crash test image; ImageUrl is built by the app from Dateiname.
/// </summary>
public class WeiteresBild
{
    public string Dateiname { get; set; }
    public string ImageUrl { get; set; }
}

/// <summary>
/// Result of one test area; Erfuellungsgrad is the fulfilment in percent.
/// </summary>
public class BereichErgebnis
{
    public string Bezeichnung { get; set; }
    public int? Erfuellungsgrad { get; set; }
}
