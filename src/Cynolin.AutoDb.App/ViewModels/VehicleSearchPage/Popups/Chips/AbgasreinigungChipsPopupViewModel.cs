/*
 * Lets the user edit the page's Abgasreinigung filter as chips. The edits go to a private copy of
 * the selection, which the base class makes.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips.Base;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips;

public class AbgasreinigungChipsPopupViewModel: ChipsPopupViewModel
{
    private readonly VehicleSearchPageViewModel _viewModel;

    public AbgasreinigungChipsPopupViewModel(List<string> filter, VehicleSearchPageViewModel viewModel) : base(viewModel.Abgasreinigung)
    {
        _viewModel = viewModel;
        PopupHeadline = "Abgasreinigung";
        PopulateListFilterEntries(filter);
    }

    protected override async Task InheritAndClosePopup()
    {
        // Only the confirm path writes back. Closing any other way discards the edits.
        _viewModel.Abgasreinigung = _selectedChips;
        await ClosePopup();
    }
}
