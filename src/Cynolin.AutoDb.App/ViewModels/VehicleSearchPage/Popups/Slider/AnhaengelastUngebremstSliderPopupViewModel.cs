/*
 * Runs the range slider for unbraked towing load. It reads the current criterion from the search
 * page view model into the slider and writes the confirmed range back.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider;

public class AnhaengelastUngebremstSliderPopupViewModel : SliderPopupViewModel
{
    #region FIELDS

    private readonly VehicleSearchPageViewModel _viewModel;

    #endregion

    #region CTOR

    public AnhaengelastUngebremstSliderPopupViewModel(SuchfilterEntryValues filterValues, VehicleSearchPageViewModel viewModel) : base(filterValues)
    {
        _viewModel = viewModel;

        PopupHeadline = "Anhängelast";
        SliderHeadline = "Ungebremst";
        Unit = "(kg)";

        // An int.MinValue bound means no filter is set, so the slider starts at that end of the
        // filter range instead.
        SelectedMin = viewModel.AnhaengelastUngebremst.Min == int.MinValue ? filterValues.Min : viewModel.AnhaengelastUngebremst.Min;
        SelectedMax = viewModel.AnhaengelastUngebremst.Max == int.MinValue ? filterValues.Max : viewModel.AnhaengelastUngebremst.Max;
    }

    #endregion

    #region OVERRIDES

    protected override async Task InheritAndClosePopup()
    {
        // Selecting the whole range clears the criterion by storing int.MinValue for both bounds.
        // Any narrower range stores the chosen bounds.
        _viewModel.AnhaengelastUngebremst = CreateSearchCriteriaFromSelectedValues();

        await ClosePopup();
    }

    #endregion
}
