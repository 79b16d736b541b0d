using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider;

/// <summary>
/// Runs the range slider for consumption. The stored criterion seeds the slider, and confirming
/// replaces the criterion with the chosen range.
/// </summary>
public class VerbrauchSliderPopupViewModel : SliderPopupViewModel
{
    #region FIELDS

    private readonly VehicleSearchPageViewModel _viewModel;

    #endregion

    #region CTOR

    public VerbrauchSliderPopupViewModel(SuchfilterEntryValues filterValues, VehicleSearchPageViewModel viewModel) : base(filterValues)
    {
        _viewModel = viewModel;

        PopupHeadline = "Verbrauch";
        SliderHeadline = "Verbrauch";
        Unit = "(l/100km)";

        // The int.MinValue marker means unset, so the slider starts at the filter's full bounds.
        SelectedMin = viewModel.Verbrauch.Min == int.MinValue ? filterValues.Min : viewModel.Verbrauch.Min;
        SelectedMax = viewModel.Verbrauch.Max == int.MinValue ? filterValues.Max : viewModel.Verbrauch.Max;
    }

    #endregion

    #region OVERRIDES

    protected override async Task InheritAndClosePopup()
    {
        // A full-range selection is stored as the unset marker rather than as explicit bounds.
        _viewModel.Verbrauch = CreateSearchCriteriaFromSelectedValues();

        await ClosePopup();
    }

    #endregion
}
