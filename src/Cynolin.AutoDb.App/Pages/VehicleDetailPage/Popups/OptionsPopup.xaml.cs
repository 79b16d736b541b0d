/*
 * Builds the options popup from its XAML markup and binds that markup to the view model supplied
 * by the caller.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage.Popups;
using Cynolin.AutoDb.Constants;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Pages;

namespace Cynolin.AutoDb.App.Pages.VehicleDetailPage.Popups;

public partial class OptionsPopup
{
    public OptionsPopup(OptionsPopupViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
