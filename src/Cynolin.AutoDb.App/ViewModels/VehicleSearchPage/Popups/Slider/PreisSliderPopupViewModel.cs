/*
 * Runs the range slider for base price. It loads the current criterion into the slider, sets
 * exponential mode with power 3.5, and on confirm stores the chosen range as Preis.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider;

public class PreisSliderPopupViewModel : SliderPopupViewModel
{
    #region FIELDS

    private readonly VehicleSearchPageViewModel _viewModel;

    #endregion

    #region CTOR

    public PreisSliderPopupViewModel(SuchfilterEntryValues filterValues, VehicleSearchPageViewModel viewModel) : base(filterValues)
    {
        _viewModel = viewModel;

        PopupHeadline = "Preis";
        SliderHeadline = "Grundpreis";
        Unit = "(€)";

        // Unset bounds, stored as int.MinValue, start the slider at the edges of the filter range.
        SelectedMin = viewModel.Preis.Min == int.MinValue ? filterValues.Min : viewModel.Preis.Min;
        SelectedMax = viewModel.Preis.Max == int.MinValue ? filterValues.Max : viewModel.Preis.Max;
        Exponential = true;
        ExponentialPower = 3.5;
    }

    #endregion

    #region OVERRIDES

    protected override async Task InheritAndClosePopup()
    {
        // A selection covering the whole range clears the price filter through the int.MinValue
        // marker.
        _viewModel.Preis = CreateSearchCriteriaFromSelectedValues();

        await ClosePopup();
    }

    #endregion
}
