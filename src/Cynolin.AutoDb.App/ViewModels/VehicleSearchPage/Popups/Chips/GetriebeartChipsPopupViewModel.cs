/*
 * Edits the page's Getriebeart filter through the shared chip popup, setting the headline before
 * the entries are built.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips.Base;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips;

public class GetriebeartChipsPopupViewModel : ChipsPopupViewModel
{
    private readonly VehicleSearchPageViewModel _viewModel;

    public GetriebeartChipsPopupViewModel(List<string> filter, VehicleSearchPageViewModel viewModel) : base(viewModel.Getriebeart)
    {
        _viewModel = viewModel;
        PopupHeadline = "Getriebeart";
        PopulateListFilterEntries(filter);
    }

    protected override async Task InheritAndClosePopup()
    {
        // Writing back happens only here; the plain close command leaves the page untouched.
        _viewModel.Getriebeart = _selectedChips;
        await ClosePopup();
    }
}
