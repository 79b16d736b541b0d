/*
 * Popup code-behind that takes its chips view model by constructor and binds the XAML to it.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips.Base;

namespace Cynolin.AutoDb.App.Pages.VehicleSearch.Popups;

public partial class ChipsPopup
{
    public ChipsPopup(ChipsPopupViewModel viewModel)
    {
        // Set before InitializeComponent, so bindings built from the XAML start with this context.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
