/*
 * Popup page bound to the supplied slider view model, which initializes its range slider control
 * every time it appears.
 */
using Mopups.Pages;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Slider.Base;

namespace Cynolin.AutoDb.App.Pages.VehicleSearch.Popups;

public partial class SliderPopup : PopupPage
{
    public SliderPopup(SliderPopupViewModel viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Called on each appearance rather than once in the constructor, after the base popup
        // handling runs.
        RangeSlider.InitializeRangeSlider();
    }
}
