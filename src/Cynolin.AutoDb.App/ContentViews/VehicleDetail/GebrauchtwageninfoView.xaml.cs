/*
 * Code-behind for a MAUI content view whose layout comes from the XAML file named below.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

[XamlFilePath("ContentViews\\VehicleDetail\\GebrauchtwageninfoView.xaml")]
public partial class GebrauchtwageninfoView : ContentView
{
    public GebrauchtwageninfoView()
    {
        // Builds the XAML-defined elements, and named elements stay null until it runs.
        InitializeComponent();
    }
}
