/*
 * Holds the vehicle test shown on a test tab and the list of similar tests, plus flags derived
 * from them that decide which sections appear. Autotest and LoadedAutotest are set separately. The
 * empty-state flags look at Autotest, while the section flags look at LoadedAutotest. The class
 * raises no change notifications, so bound views see new flag values only when they read the
 * object again.
 */
namespace Cynolin.AutoDb.Models.App.Fahrzeug;

using System.Collections.ObjectModel;
using Apil.Fahrzeug.Autotest;

public class FahrzeugAutotestsModel
{
    public BaureiheTest Autotest { get; set; }

    private ObservableCollection<BaureiheTest> _similarAutotests = new();

    public ObservableCollection<BaureiheTest> SimilarAutotests
    {
        get => _similarAutotests;
        set => _similarAutotests = value;
    }

    public BaureiheTest LoadedAutotest { get; set; }

    public bool LoadedAutotestVisible => LoadedAutotest != null;

    public bool EmptyStateVisible => LoadedAutotest == null;

    /// <summary>
    /// With Autotest null and three similar tests, this flag is true and the next one false. With a
    /// null or empty list, only the next flag is true. Once Autotest is set, both are false.
    /// </summary>
    public bool EmptyStateSimilarVisible => Autotest == null && SimilarAutotests is
        { Count: > 0 };

    public bool EmptyStateNoSimilarVisible => Autotest == null && SimilarAutotests is
        null or { Count: <= 0 };

    public bool ZielgruppencheckVisible { get; set; }

    public bool TestergebnisVisible { get; set; } = true;

    public bool PdfLinkVisible => LoadedAutotest != null && LoadedAutotest.TestObjekt?.PdfUrl != null;

    public bool StaerkenSchwaechenVisible => LoadedAutotest != null &&
                                             LoadedAutotest.TestObjekt != null &&
                                             ((LoadedAutotest.TestObjekt.Schwaechen != null && LoadedAutotest.TestObjekt.Schwaechen.Count > 0) ||
                                              (LoadedAutotest.TestObjekt.Staerken != null && LoadedAutotest.TestObjekt.Staerken.Count > 0));

    public bool UrteilVisible => LoadedAutotest != null &&
                                 LoadedAutotest.Noten != null &&
                                 LoadedAutotest.Noten.Count > 0;

    /// <summary>
    /// Relies on UrteilVisible being checked first, so LoadedAutotest is non-null here; a test
    /// without Zielgruppenbewertung shows no button.
    /// </summary>
    public bool TestergebnisZielgruppencheckBtnVisible => UrteilVisible &&
                                                          LoadedAutotest.Zielgruppenbewertung?.Familien != null;

    /// <summary>
    /// Whenever UrteilVisible holds, exactly one of the Zielgruppencheck button and this label is
    /// true. When there are no Noten, both are false.
    /// </summary>
    public bool TestergebnisLabelVisible => !TestergebnisZielgruppencheckBtnVisible && UrteilVisible;

    /// <summary>
    /// False when the test object has no or an empty Fazit.
    /// </summary>
    public bool FazitVisible =>
        LoadedAutotest != null &&
        LoadedAutotest.TestObjekt != null &&
        LoadedAutotest.TestObjekt.Fazit?.Length > 0;
}
