using Cynolin.AutoDb.Constants;

using Cynolin.AutoDb.App.Pages.InfoPage;
using Cynolin.AutoDb.App.ViewModels.Base;

using Mopups.Pages;

namespace Cynolin.AutoDb.App.Pages.InfoPage;

/// <summary>
/// info page.
/// </summary>
public partial class BerechnenInfoPage : ContentPage
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BerechnenInfoPage"/> class.
	/// </summary>
	public BerechnenInfoPage(InfoPageViewModel viewModel)
	{
		InitializeComponent();

		// The XAML binds SpinnerVisible, ContentOpacity, NavBarBackgroundColor and
		// BackToMainCommand, so this view model must supply them.
		this.BindingContext = viewModel;
	}
}
