/*
 * Shows a popup page whose XAML-built controls bind to the view model passed into its constructor.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;
using Mopups.Pages;

namespace Cynolin.AutoDb.App.Pages.VehicleSearch.Popups;

public partial class MarkenPopup : PopupPage
{
    public MarkenPopup(MarkenPopupViewModel viewModel)
    {
        this.InitializeComponent();
        // Child elements inherit this binding context.
        this.BindingContext= viewModel;
    }

}
