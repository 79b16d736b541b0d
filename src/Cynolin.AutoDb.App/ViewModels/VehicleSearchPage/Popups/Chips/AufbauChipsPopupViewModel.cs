/*
 * Chip popup for the Aufbau filter that, unlike the plain chip popups, attaches an icon to each
 * entry. Its override of the entry builder runs from the constructor after the base has copied the
 * current selection, so entries already chosen start selected.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips.Base;
using Cynolin.AutoDb.Models.App.VehicleSearch;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips;

public class AufbauChipsPopupViewModel : ChipsPopupViewModel
{
    private readonly VehicleSearchPageViewModel _viewModel;

    public AufbauChipsPopupViewModel(List<string> filter, VehicleSearchPageViewModel viewModel) : base(viewModel.Aufbau)
    {
        _viewModel = viewModel;
        PopupHeadline = "Aufbau";
        PopulateListFilterEntries(filter);
    }

    protected override async Task InheritAndClosePopup()
    {
        // Writes the edited copy back to the page.
        _viewModel.Aufbau = _selectedChips;
        await ClosePopup();
    }

    protected override void PopulateListFilterEntries(List<string> filter)
    {
        foreach (var f in filter)
        {
            var entryImageSource = GetIconSourceForItem(f);
            ListFilterEntries.Add(new ChipsPopupEntry(f, _selectedChips.Contains(f), entryImageSource));
        }
    }

    private string GetIconSourceForItem(string item)
    {
        // Matching ignores case by upper-casing first, so "Kombi" becomes "KOMBI" and maps to
        // "cariconkombi"; any value not listed, like "PICK-UP", gets "cariconother".
        item = item.ToUpper();
        return item switch
        {
            "BUS" or "VAN" => "cariconvan",
            "CABRIO" => "cariconcabrio",
            "COUPE" or "ROADSTER" => "cariconcoupe",
            "SUV" or "GELÄNDEWAGEN" => "cariconsuv",
            "KOMBI" or "HOCHDACH-KOMBI" => "cariconkombi",
            "KLEINTRANSPORTER" or "TRANSPORTER" => "caricontransporter",
            "SCHRÄGHECK" or "STUFENHECK" => "cariconlimousine",
            "WOHNMOBIL" => "caravan",
            "PICK-UP" => "cariconother",
            _ => "cariconother"
        };
    }
}
