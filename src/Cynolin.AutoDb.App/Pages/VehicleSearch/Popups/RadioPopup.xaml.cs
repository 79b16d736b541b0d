/*
 * Loads the popup's markup, then binds the page to the supplied radio popup view model.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Radio.Base;
using Color = Microsoft.Maui.Graphics.Color;

namespace Cynolin.AutoDb.App.Pages.VehicleSearch.Popups;

public partial class RadioPopup
{
    public RadioPopup(RadioPopupViewModel viewModel)
    {
        InitializeComponent();
        // Bindings declared in the page's markup resolve against this view model.
        BindingContext = viewModel;
    }
}
