/*
 * Shared base for range slider popups. The available range comes from the filter values, while the
 * selected bounds, headlines, unit and exponential settings are set by subclasses for the view to
 * read. The close command just pops the popup. The inherit command calls the virtual
 * InheritAndClosePopup, which subclasses override to write the range to their criterion before
 * closing.
 */
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Models.App.VehicleSearch;
using Cynolin.AutoDb.Models.Apil.BaseData.Suchfilter;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider.Base;

public class SliderPopupViewModel : BaseViewModel
{
    #region FIELDS

    private readonly SuchfilterEntryValues _filterValues;

    private string _popupHeadline;
    private string _sliderHeadline;
    private int? _selectedMin;
    private int? _selectedMax;

    #endregion

    #region PROPERTIES

    public string PopupHeadline { get => _popupHeadline; set { _popupHeadline = value; OnPropertyChanged(nameof(PopupHeadline)); } }
    public string SliderHeadline { get => _sliderHeadline; set { _sliderHeadline = value; OnPropertyChanged(nameof(SliderHeadline));} }
    public string Unit { get; set; } = "€";
    /// <summary>
    /// Min and Max read the filter values live, so the comparison in
    /// CreateSearchCriteriaFromSelectedValues uses the current range bounds.
    /// </summary>
    public int? Min => _filterValues.Min;
    public int? Max => _filterValues.Max;
    public int? SelectedMin  { get => _selectedMin; set { _selectedMin = value; OnPropertyChanged(nameof(SelectedMin));} }
    public int? SelectedMax  { get => _selectedMax; set { _selectedMax = value; OnPropertyChanged(nameof(SelectedMax));} }
    /// <summary>
    /// Exponential and ExponentialPower are only stored here. Subclasses set them, and they default
    /// to false and 3.
    /// </summary>
    public bool Exponential { get; set; }
    public double ExponentialPower { get; set; } = 3;

    #endregion

    #region COMMANDS

    public ICommand CloseCommand { get; private set; }
    public ICommand InheritCommand { get; private set; }

    #endregion

    #region CTOR

    public SliderPopupViewModel(SuchfilterEntryValues filterValues)
    {
        _filterValues = filterValues;

        CloseCommand = new Command(async () => await ClosePopup());
        InheritCommand = new Command(async () => await InheritAndClosePopup());
    }

    #endregion

    #region ACTION METHODS

    protected async Task ClosePopup()
    {
        await MopupService.Instance.PopAsync();
    }

    /// <summary>
    /// The base version closes without storing anything. Subclasses override it to assign
    /// CreateSearchCriteriaFromSelectedValues first.
    /// </summary>
    protected virtual async Task InheritAndClosePopup()
    {
        await ClosePopup();
    }

    #endregion

    #region HELPER METHODS

    /// <summary>
    /// Converts the slider selection into search criteria. A selection equal to the full range
    /// becomes int.MinValue for both bounds, meaning no filter. For example, with Min 0 and Max
    /// 500, a selection of 0 to 500 gives MinValue and MinValue, while 50 to 500 gives 50 and 500.
    /// </summary>
    protected VehicleSearchModelKriterienValues CreateSearchCriteriaFromSelectedValues()
    {
        VehicleSearchModelKriterienValues values = new();

        if(SelectedMin == Min && SelectedMax == Max)
        {
            values.Min = int.MinValue;
            values.Max = int.MinValue;
        }
        else
        {
            // If a selected bound is null here, .Value throws InvalidOperationException.
            values.Min = SelectedMin!.Value;
            values.Max = SelectedMax!.Value;
        }

        return values;
    }

    #endregion
}
