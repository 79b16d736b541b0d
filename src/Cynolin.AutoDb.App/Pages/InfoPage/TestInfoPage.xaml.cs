/*
 * Builds this XAML page and binds its controls to the supplied info-page view model.
 */
using Cynolin.AutoDb.App.ViewModels.Base;

namespace Cynolin.AutoDb.App.Pages.InfoPage;

public partial class TestInfoPage : ContentPage
{
    public TestInfoPage(InfoPageViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
    }
}
