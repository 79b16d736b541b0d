/*
 * Menu page that binds its XAML to the view model passed in.
 */
namespace Cynolin.AutoDb.App.Pages.MenuPage;

public partial class MenuPage : ContentPage
{
	public MenuPage(ViewModels.MenuPage.MenuPageViewModel viewModel)
    {
        this.BindingContext = viewModel;
        
        InitializeComponent();
    }
}
