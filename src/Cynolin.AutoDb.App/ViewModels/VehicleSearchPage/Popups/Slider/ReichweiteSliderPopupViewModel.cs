/*
 * Runs the range slider for electric range. It seeds the selection from the stored criterion and
 * writes the confirmed bounds back to the search page view model.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider;

public class ReichweiteSliderPopupViewModel : SliderPopupViewModel
{
    #region FIELDS

    private readonly VehicleSearchPageViewModel _viewModel;

    #endregion

    #region CTOR

    public ReichweiteSliderPopupViewModel(SuchfilterEntryValues filterValues, VehicleSearchPageViewModel viewModel) : base(filterValues)
    {
        _viewModel = viewModel;

        PopupHeadline = "Reichweite";
        SliderHeadline = "Elektrische Reichweite";
        Unit = "(km)";

        // int.MinValue marks no stored bound, so the filter range's own end is used instead.
        SelectedMin = viewModel.Reichweite.Min == int.MinValue ? filterValues.Min : viewModel.Reichweite.Min;
        SelectedMax = viewModel.Reichweite.Max == int.MinValue ? filterValues.Max : viewModel.Reichweite.Max;
    }

    #endregion

    #region OVERRIDES

    protected override async Task InheritAndClosePopup()
    {
        // Selecting the entire range stores int.MinValue for both bounds, which clears the
        // criterion.
        _viewModel.Reichweite = CreateSearchCriteriaFromSelectedValues();

        await ClosePopup();
    }

    #endregion
}
