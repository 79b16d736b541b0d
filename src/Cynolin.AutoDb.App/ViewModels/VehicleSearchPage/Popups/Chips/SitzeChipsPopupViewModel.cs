/*
 * Chip popup for the Sitze filter. It edits a copy of the page's Sitze selection and commits it
 * only on confirm.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips.Base;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips;

public class SitzeChipsPopupViewModel : ChipsPopupViewModel
{
    private readonly VehicleSearchPageViewModel _viewModel;

    public SitzeChipsPopupViewModel(List<string> filter, VehicleSearchPageViewModel viewModel) : base(viewModel.Sitze)
    {
        _viewModel = viewModel;
        PopupHeadline = "Sitze";
        PopulateListFilterEntries(filter);
    }

    protected override async Task InheritAndClosePopup()
    {
        // After this assignment the page holds the popup's list instance.
        _viewModel.Sitze = _selectedChips;
        await ClosePopup();
    }
}
