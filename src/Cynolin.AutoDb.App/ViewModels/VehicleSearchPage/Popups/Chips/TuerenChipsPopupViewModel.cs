/*
 * Chip popup for the Türen filter that also shows a labelled switch for Schiebetüren next to the
 * chips.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips.Base;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips;

public class TuerenChipsPopupViewModel : ChipsPopupViewModel
{
    private readonly VehicleSearchPageViewModel _viewModel;

    public TuerenChipsPopupViewModel(List<string> filter, VehicleSearchPageViewModel viewModel) : base(viewModel.Tueren)
    {
        _viewModel = viewModel;
        PopupHeadline = "Türen";
        AdditionalSwitchVisible = true;
        AdditionalSwitchLabel = "Schiebetüren";
        // A null page value shows as an unchecked switch.
        AdditionalSwitch = viewModel.Schiebetueren ?? false;
        PopulateListFilterEntries(filter);
    }

    protected override async Task InheritAndClosePopup()
    {
        _viewModel.Tueren = _selectedChips;
        // An unchecked switch is stored as null rather than false, so only true is ever written.
        _viewModel.Schiebetueren = _additionalSwitch ? _additionalSwitch : null;
        await ClosePopup();
    }
}
