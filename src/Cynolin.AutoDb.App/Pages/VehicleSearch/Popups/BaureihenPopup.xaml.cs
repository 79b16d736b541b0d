/*
 * Mopups popup page whose XAML bindings resolve against the view model passed in through its
 * constructor.
 */
using Cynolin.AutoDb.Models.Apil.BaseData.Baureihen;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups;
using Mopups.Pages;

namespace Cynolin.AutoDb.App.Pages.VehicleSearch.Popups;
public partial class BaureihenPopup : PopupPage
{
    public BaureihenPopup(BaureihenPopupViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
    }
}
