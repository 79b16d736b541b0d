using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;

namespace Cynolin.AutoDb.App.Pages.VehicleDetailPage;

public partial class VehicleDetailPage : ContentPage
{
    private readonly VehicleDetailPageViewModel _viewModel;

    /// <summary>
    /// The vehicle arrives as a query on the view model; the page only hosts its views.
    /// </summary>
    public VehicleDetailPage(VehicleDetailPageViewModel viewModel)
    {
        _viewModel = viewModel;
        // Set before InitializeComponent so the module views resolve their bindings against the
        // view model when they are created.
        BindingContext = viewModel;
        InitializeComponent();
        // The indicator stands below the carousel, so it is linked here rather than by a forward
        // reference in XAML. Both exist only after InitializeComponent, as does _offlineView.
        _imageCarousel.IndicatorView = _imageIndicator;
        _offlineView.ReloadClicked += ReloadClickedEvent;
    }

    /// <summary>
    /// Repeats the loading step that failed for want of internet.
    /// </summary>
    private async void ReloadClickedEvent()
    {
        await _viewModel.RecoverAfterInternetException();
    }
}
