/*
 * Runs the range slider for power. It starts from the current criterion, or from the full range
 * when that criterion is unset, uses exponential mode with power 2.5, and stores the confirmed
 * range.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider;

public class LeistungSliderPopupViewModel : SliderPopupViewModel
{
    #region FIELDS

    private readonly VehicleSearchPageViewModel _viewModel;

    #endregion

    #region CTOR

    public LeistungSliderPopupViewModel(SuchfilterEntryValues filterValues, VehicleSearchPageViewModel viewModel) : base(filterValues)
    {
        _viewModel = viewModel;

        PopupHeadline = "Leistung";
        SliderHeadline = "Leistung";
        Unit = "(kW)";

        // int.MinValue in the stored criterion means no bound was chosen, so the filter's own
        // bound is used.
        SelectedMin = viewModel.Leistung.Min == int.MinValue ? filterValues.Min : viewModel.Leistung.Min;
        SelectedMax = viewModel.Leistung.Max == int.MinValue ? filterValues.Max : viewModel.Leistung.Max;
        Exponential = true;
        ExponentialPower = 2.5;
    }

    #endregion

    #region OVERRIDES

    protected override async Task InheritAndClosePopup()
    {
        // Writes the range back; selecting exactly Min to Max stores int.MinValue for both bounds.
        _viewModel.Leistung = CreateSearchCriteriaFromSelectedValues();

        await ClosePopup();
    }

    #endregion
}
