/*
 * Page bound to its view model that fetches parked cars each time the page appears and again
 * whenever the offline view's reload is clicked.
 */
using Cynolin.AutoDb.App.ContentViews.Base;
using Cynolin.AutoDb.App.ViewModels.ComparisonPage;
using Cynolin.AutoDb.Services.Ui;

namespace Cynolin.AutoDb.App.Pages.ComparisonPage;

public partial class ComparisonPage : ContentPage
  {
   private readonly ComparisonPageViewModel _viewModel;
   private readonly IAlertService _alertService;
    public ComparisonPage(ComparisonPageViewModel viewModel, IAlertService alertService)
    {
      this.BindingContext = viewModel;
      _viewModel = viewModel;
      _alertService = alertService;
      InitializeComponent();
      // _offlineView is created by InitializeComponent, so this subscription has to come after
      // that call.
      _offlineView.ReloadClicked += ReloadClickedEvent;
    }

    private async void ReloadClickedEvent()
    {
      await _viewModel.FetchParkedCars();
    }

    /// <summary>
    /// Runs on every appearance, so returning to the page fetches the list again.
    /// </summary>
    protected override async void OnAppearing()
    {
      await _viewModel.FetchParkedCars();
    }

  }
