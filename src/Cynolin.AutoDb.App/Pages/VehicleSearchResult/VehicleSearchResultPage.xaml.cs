/*
 * Shows vehicle search results bound to an injected view model, and asks that view model to
 * refresh its data when the offline view's reload is clicked.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchResultPage;

namespace Cynolin.AutoDb.App.Pages.VehicleSearchResult;

public partial class VehicleSearchResultPage : ContentPage
{
    private readonly VehicleSearchResultPageViewModel _viewModel;

    public VehicleSearchResultPage(VehicleSearchResultPageViewModel viewModel)
    {
        _viewModel = viewModel;
        BindingContext = viewModel;
        InitializeComponent();
        // Subscribing must follow InitializeComponent, which creates _offlineView from the markup.
        _offlineView.ReloadClicked += ReloadClickedEvent;
    }

    private async void ReloadClickedEvent()
    {
        await _viewModel.UpdateViewData();
    }
}
