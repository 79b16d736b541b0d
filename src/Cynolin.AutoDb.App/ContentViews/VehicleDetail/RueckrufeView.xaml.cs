/*
 * Code-behind for a XAML content view; the constructor just builds the markup-defined layout.
 */
using Cynolin.AutoDb.App.ContentViews.Base;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class RueckrufeView : ContentView
{
    public RueckrufeView()
    {
        InitializeComponent();
    }
}
