/*
 * Shows a brand list bound to its injected view model, which becomes the binding context. The
 * offline view's reload click asks the view model to refresh its data, and each appearance
 * recalculates how many elements fit per row.
 */
using System;
using Cynolin.AutoDb.App.ContentViews.Base;
using Cynolin.AutoDb.App.ViewModels.MarkenListPage;
using Cynolin.AutoDb.Models.Apil.BaseData.Marken;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Extensions.Configuration;

namespace Cynolin.AutoDb.App.Pages.MarkenListPage;

public partial class MarkenListPage
{
    #region Variables

    private readonly MarkenListPageViewModel _viewModel;

    #endregion

    #region Constructor

    public MarkenListPage(MarkenListPageViewModel viewModel)
    {
        _viewModel = viewModel;

        // This has to run before the event subscription below, because the named _offlineView
        // element is only assigned here.
        InitializeComponent();

        BindingContext = viewModel;

        _offlineView.ReloadClicked += ReloadClickedEvent;
    }

    private async void ReloadClickedEvent()
    {
        await _viewModel.UpdateViewData();
    }

    /// <summary>
    /// This runs each time the page is shown, so the row layout is recomputed after returning to
    /// the page.
    /// </summary>
    protected override void OnAppearing()
    {
        _viewModel.CalculateElementsPerRow();
    }
    #endregion
}
