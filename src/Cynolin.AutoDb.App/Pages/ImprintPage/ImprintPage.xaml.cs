/*
 * Builds the imprint page's view and binds it to the supplied info-page view model.
 */
using Cynolin.AutoDb.App.ViewModels.Base;

namespace Cynolin.AutoDb.App.Pages.ImprintPage;

public partial class ImprintPage
{
    public ImprintPage(InfoPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
