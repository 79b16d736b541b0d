/*
 * Popup page that loads its XAML layout, then binds it to the supplied theme view model.
 */
using Cynolin.AutoDb.App.ViewModels.MenuPage.Popups;
using Mopups.Pages;

namespace Cynolin.AutoDb.App.Pages.MenuPage.Popups;

public partial class ThemePopup : PopupPage
{
    public ThemePopup(ThemePopupViewModel viewModel)
    {
        InitializeComponent();
        // XAML bindings without their own source resolve against this view model.
        this.BindingContext = viewModel;
    }
}
