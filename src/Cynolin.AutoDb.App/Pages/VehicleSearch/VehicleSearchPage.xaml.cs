/*
 * Code-behind that binds a page to its view model and reruns the view model's initialization
 * whenever the page appears or the offline view's reload fires.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage;

namespace Cynolin.AutoDb.App.Pages.VehicleSearch;

public partial class VehicleSearchPage 
{
	private readonly VehicleSearchPageViewModel _viewModel;
	public VehicleSearchPage(VehicleSearchPageViewModel viewModel)
	{
		_viewModel = viewModel;
		BindingContext = viewModel;
		InitializeComponent();
		// _offlineView is created by InitializeComponent, so the handler can only be attached
		// after that call.
		_offlineView.ReloadClicked += ReloadClickedEvent;
	}

	private async void ReloadClickedEvent()
	{
		await _viewModel.InitializeView();
	}

	protected override async void OnAppearing()
    {
        await _viewModel.InitializeView();
    }
}
