/*
 * Holds a summary text in short and long forms and derives which one to show, along with the
 * toggle's label and icon.
 */
namespace Cynolin.AutoDb.Models.App.Fahrzeug;

public class FahrzeugFazitModel
{
    /// <summary>
    /// Flipping DisplayFazitLong switches icon and label together. True gives "chevronup" with
    /// "Weniger Lesen".
    /// </summary>
    public string MehrLesenIcon => DisplayFazitLong ? "chevronup" : "chevrondown";
  
    public string MehrLesenName => DisplayFazitLong ? "Weniger Lesen" : "Mehr Lesen";

    public bool DisplayFazitLong { get; set; }
    public string FazitLong { get; set; }
    public string FazitShort { get; set; }
    /// <summary>
    /// Empty unless both texts are non-null. In that case DisplayFazitLong picks FazitLong, and
    /// otherwise FazitShort is shown.
    /// </summary>
    public string FazitDynamic => FazitLong != null && FazitShort != null ? (DisplayFazitLong && FazitLong != null ? FazitLong : FazitShort) : string.Empty;
    
    public bool ShowFazit => !string.IsNullOrEmpty(FazitLong);
    public bool ShowMehrLesen { get; set; }
}
