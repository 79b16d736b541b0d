/*
 * Code-behind for a content view whose constructor only builds the layout declared in its XAML.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleSearchResultPage;

namespace Cynolin.AutoDb.App.ContentViews.VehicleSearchResult;

public partial class BaureiheView : ContentView
{
    public BaureiheView()
    {
        InitializeComponent();
    }
}
