/*
 * Displays a XAML-defined page whose bindings read from the injected InfoPageViewModel.
 */
using Cynolin.AutoDb.App.ViewModels.Base;

namespace Cynolin.AutoDb.App.Pages.Walkthrough;

public partial class WalkthroughPage : ContentPage
{
	public WalkthroughPage(InfoPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}
}
