/*
 * Chip popup for the Antriebsart filter. It starts from a copy of the page's current Antriebsart
 * selection and offers the entries passed in as filter.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips.Base;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips;

public class AntriebsartChipsPopupViewModel : ChipsPopupViewModel
{
    private readonly VehicleSearchPageViewModel _viewModel;

    public AntriebsartChipsPopupViewModel(List<string> filter, VehicleSearchPageViewModel viewModel) : base(viewModel.Antriebsart)
    {
        _viewModel = viewModel;
        PopupHeadline = "Antriebsart";
        PopulateListFilterEntries(filter);
    }

    protected override async Task InheritAndClosePopup()
    {
        // Hands the edited copy to the page view model before the popup is popped.
        _viewModel.Antriebsart = _selectedChips;
        await ClosePopup();
    }
}
