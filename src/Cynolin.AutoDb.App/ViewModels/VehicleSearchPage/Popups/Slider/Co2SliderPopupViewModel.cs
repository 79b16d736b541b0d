/*
 * Runs the range slider for CO2 emissions. It seeds the selection from the search page view
 * model's current criterion, marks the slider as exponential with power 2.5, and writes the
 * confirmed range back before closing.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider;

public class Co2SliderPopupViewModel : SliderPopupViewModel
{
    #region FIELDS

    private readonly VehicleSearchPageViewModel _viewModel;

    #endregion

    #region CTOR

    public Co2SliderPopupViewModel(SuchfilterEntryValues filterValues, VehicleSearchPageViewModel viewModel) : base(filterValues)
    {
        _viewModel = viewModel;

        PopupHeadline = "CO²";
        SliderHeadline = "CO²-Ausstoß";
        Unit = "(g/km)";

        // Each bound falls back to the filter range when the criterion holds int.MinValue, meaning
        // it is unset.
        SelectedMin = viewModel.Co2Austoss.Min == int.MinValue ? filterValues.Min : viewModel.Co2Austoss.Min;
        SelectedMax = viewModel.Co2Austoss.Max == int.MinValue ? filterValues.Max : viewModel.Co2Austoss.Max;
        Exponential = true;
        ExponentialPower = 2.5;
    }

    #endregion

    #region OVERRIDES

    protected override async Task InheritAndClosePopup()
    {
        // Stores the selection, or the int.MinValue unset marker if the full range is selected,
        // before the popup closes.
        _viewModel.Co2Austoss = CreateSearchCriteriaFromSelectedValues();

        await ClosePopup();
    }

    #endregion
}
