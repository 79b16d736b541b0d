/*
 * Chip popup for the Motorart filter. Its entries come from the given filter list and are marked
 * selected if the page already filters on them.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips.Base;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips;

public class MotorartChipsPopupViewModel : ChipsPopupViewModel
{
    private readonly VehicleSearchPageViewModel _viewModel;

    public MotorartChipsPopupViewModel(List<string> filter, VehicleSearchPageViewModel viewModel) : base(viewModel.Motorart)
    {
        _viewModel = viewModel;
        PopupHeadline = "Motorart";
        PopulateListFilterEntries(filter);
    }

    protected override async Task InheritAndClosePopup()
    {
        // Commits the edited copy before closing.
        _viewModel.Motorart = _selectedChips;
        await ClosePopup();
    }
}
