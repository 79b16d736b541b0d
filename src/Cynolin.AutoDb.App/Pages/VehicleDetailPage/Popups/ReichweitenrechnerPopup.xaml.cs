/*
 * Shows a popup bound to the injected view model and sets up the Reichweitenrechner sliders when
 * it appears.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage.Popups;

namespace Cynolin.AutoDb.App.Pages.VehicleDetailPage.Popups;

public partial class ReichweitenrechnerPopup
{
    public ReichweitenrechnerPopup(ReichweitenrechnerPopupViewModel viewModel)
    {
        BindingContext = viewModel;
        
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        
        // Runs on every appearance, not just the first.
        Reichweitenrechner.InitializeSliders();
    }
}
