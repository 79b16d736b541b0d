/*
 * Runs the range slider for braked towing load. The constructor preloads the slider from the
 * current criterion on the search page view model. Confirming writes the chosen range back through
 * the base class helper.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider;

public class AnhaengelastGebremstSliderPopupViewModel : SliderPopupViewModel
{
    #region FIELDS

    private readonly VehicleSearchPageViewModel _viewModel;

    #endregion

    #region CTOR

    public AnhaengelastGebremstSliderPopupViewModel(SuchfilterEntryValues filterValues, VehicleSearchPageViewModel viewModel) : base(filterValues)
    {
        _viewModel = viewModel;

        PopupHeadline = "Anhängelast";
        SliderHeadline = "Gebremst";
        Unit = "(kg)";

        // int.MinValue marks an unset criterion, so the slider falls back to the full filter
        // range. For example, with a range of 0 to 3500 and an unset criterion, the slider starts
        // at 0 to 3500.
        SelectedMin = viewModel.AnhaengelastGebremst.Min == int.MinValue ? filterValues.Min : viewModel.AnhaengelastGebremst.Min;
        SelectedMax = viewModel.AnhaengelastGebremst.Max == int.MinValue ? filterValues.Max : viewModel.AnhaengelastGebremst.Max;
    }

    #endregion

    #region OVERRIDES

    protected override async Task InheritAndClosePopup()
    {
        // A full-range selection is stored as the int.MinValue marker, which the constructor above
        // reads back as unset.
        _viewModel.AnhaengelastGebremst = CreateSearchCriteriaFromSelectedValues();

        await ClosePopup();
    }

    #endregion
}
