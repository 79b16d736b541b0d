/*
 * Mopups popup page that loads its XAML layout and binds it to the sort view model handed to its
 * constructor.
 */
using Cynolin.AutoDb.App.ContentViews.Base;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchResultPage.Popups;
using CommunityToolkit.Maui.Behaviors;
using Mopups.Pages;


namespace Cynolin.AutoDb.App.Pages.VehicleSearchResult.Popups;

public partial class SortPopup : PopupPage
{
    public SortPopup(SortPopupViewModel viewModel)
    {
        InitializeComponent();
        // Bindings declared in the XAML resolve against this injected view model.
        BindingContext = viewModel;
    }
}
