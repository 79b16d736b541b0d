/*
 * Runs a single-choice radio popup for the emission class. The base class receives the available
 * options and the current selection from the search page view model. On confirm, the override
 * writes back the selected entry's value.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Radio.Base;
using Cynolin.AutoDb.Services.Ui;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Radio;

public class SchadstoffklasseRadioPopupViewModel : RadioPopupViewModel
{
    #region FIELDS

    private readonly VehicleSearchPageViewModel _viewModel;

    #endregion

    #region CTOR 
    public SchadstoffklasseRadioPopupViewModel(List<string> filter, VehicleSearchPageViewModel viewModel, IDisplayService displayService) : base(filter, viewModel.Schadstoffklasse, displayService)
    {
        _viewModel = viewModel;

        PopupHeadline = "Schadstoffklasse";
    }

    #endregion

    #region OVERRIDES

    protected override async Task InheritAndClosePopup()
    {
        // Replaces the selection with a one-element list. If no entry is selected, that element is
        // null.
        _viewModel.Schadstoffklasse = new List<string> { ListFilterEntries.FirstOrDefault(l => l.Selected)?.Value };

        await ClosePopup();
    }

    #endregion
}
