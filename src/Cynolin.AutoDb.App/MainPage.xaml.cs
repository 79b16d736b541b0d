/*
 * Binds the page to its view model and loads the view model's data each time the page appears or
 * the offline view's reload is clicked. The title shows only after scrolling down, and the page
 * also listens for connectivity changes.
 */
namespace Cynolin.AutoDb.App;

using Cynolin.AutoDb.ViewModels.MainPage;

[XamlFilePath("MainPage.xaml")]
public partial class MainPage : ContentPage
{
    private readonly MainPageViewModel _viewModel;

    public MainPage(MainPageViewModel viewModel)
    {
        InitializeComponent();

        _viewModel = viewModel;

        BindingContext = viewModel;

        _mainScrollView.Scrolled += _mainScrollView_Scrolled;

        _offlineView.ReloadClicked += ReloadClickedEvent;

        Service.NetworkService.Network.Connectivity.ConnectivityChanged += OnConnectivityChanged;
    }

    void _mainScrollView_Scrolled(object sender, ScrolledEventArgs e)
    {
        // The check is strictly greater, so at ScrollY 40 the title stays hidden and at 40.5 it
        // shows.
        if (e.ScrollY > 40d)
        {
            _title.Text = "CYNOLIN Autodatenbank";
        }
        else
        {
            _title.Text = string.Empty;
        }
    }

    async void ReloadClickedEvent()
        => await _viewModel.InitializeView();

    protected override async void OnAppearing()
        => await _viewModel.InitializeView();
}
