/*
 * Chip popup for the Fahrzeugklasse filter. The selection it edits is a copy taken from the page
 * view model in the base constructor.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips.Base;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips;

public class FahrzeugklasseChipsPopupViewModel : ChipsPopupViewModel
{
    private readonly VehicleSearchPageViewModel _viewModel;

    public FahrzeugklasseChipsPopupViewModel(List<string> filter, VehicleSearchPageViewModel viewModel) : base(viewModel.Fahrzeugklasse)
    {
        _viewModel = viewModel;
        PopupHeadline = "Fahrzeugklasse";
        PopulateListFilterEntries(filter);
    }

    protected override async Task InheritAndClosePopup()
    {
        // Confirming replaces the page's Fahrzeugklasse list with the edited copy.
        _viewModel.Fahrzeugklasse = _selectedChips;
        await ClosePopup();
    }
}
