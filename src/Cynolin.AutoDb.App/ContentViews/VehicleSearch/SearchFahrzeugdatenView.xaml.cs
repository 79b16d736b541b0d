/*
 * MAUI content view whose constructor only loads its XAML-defined layout.
 */
using Microsoft.Maui.Controls;

namespace Cynolin.AutoDb.App.ContentViews.VehicleSearch;

public partial class SearchFahrzeugdatenView : ContentView
{
    public SearchFahrzeugdatenView()
    {
        // Without this call, the controls declared in XAML never appear.
        this.InitializeComponent();
    }
}
