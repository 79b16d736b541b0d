/*
 * Loads the page layout, then binds it to the given view model.
 */
using Cynolin.AutoDb.App.ViewModels.Base;

namespace Cynolin.AutoDb.App.Pages.InfoPage;

public partial class InfoPage : ContentPage
{
    public InfoPage(
        InfoPageViewModel viewModel)
    {
        InitializeComponent();
        // Bindings declared in the layout resolve against this view model.
        BindingContext = viewModel;
    }
}
