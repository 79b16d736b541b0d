/*
 * Shows a Mopups popup whose XAML content binds to a view model passed into the constructor.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage.Popups;
using Mopups.Pages;
using Mopups.Services;

namespace Cynolin.AutoDb.App.Pages.VehicleDetailPage.Popups;

public partial class FahrzeugdatenAuswahlPopup : PopupPage
{
    public FahrzeugdatenAuswahlPopup(FahrzeugdatenAuswahlPopupViewModel viewModel)
    {
        InitializeComponent();

        // Bindings declared in the XAML resolve their paths against this view model.
        BindingContext = viewModel;
    }
}
