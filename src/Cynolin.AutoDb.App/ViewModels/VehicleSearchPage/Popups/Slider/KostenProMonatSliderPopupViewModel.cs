/*
 * Runs the range slider for monthly cost. The constructor copies the current criterion into the
 * slider and sets exponential mode with power 3. Confirming assigns the new range to
 * KostenProMonat and closes the popup.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider;

public class KostenProMonatSliderPopupViewModel : SliderPopupViewModel
{
    #region FIELDS

    private readonly VehicleSearchPageViewModel _viewModel;

    #endregion

    #region CTOR

    public KostenProMonatSliderPopupViewModel(SuchfilterEntryValues filterValues, VehicleSearchPageViewModel viewModel) : base(filterValues)
    {
        _viewModel = viewModel;

        PopupHeadline = "Kosten pro Monat";
        SliderHeadline = "Monatliche Kosten";
        Unit = "(€)";

        // An unset criterion, marked by int.MinValue, starts the slider at the full filter range.
        // For example, with a range of 100 to 2000 and an unset criterion, the slider starts at
        // 100 to 2000.
        SelectedMin = viewModel.KostenProMonat.Min == int.MinValue ? filterValues.Min : viewModel.KostenProMonat.Min;
        SelectedMax = viewModel.KostenProMonat.Max == int.MinValue ? filterValues.Max : viewModel.KostenProMonat.Max;
        Exponential = true;
        ExponentialPower = 3;
    }

    #endregion

    #region OVERRIDES

    protected override async Task InheritAndClosePopup()
    {
        // Full-range selections come back as the unset marker, so no cost filter remains.
        _viewModel.KostenProMonat = CreateSearchCriteriaFromSelectedValues();
        
        await ClosePopup();
    }

    #endregion
}
