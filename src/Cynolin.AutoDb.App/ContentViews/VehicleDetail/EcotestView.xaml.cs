using Cynolin.AutoDb.App.Controls;
using Cynolin.AutoDb.App.Helper;
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Models;
using Microsoft.Maui.Controls.Shapes;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class EcotestView : ContentView
{
    /// <summary>
    /// Layout and bindings are declared in XAML, with the detail page's view model as the binding
    /// context.
    /// </summary>
    public EcotestView()
    {
        InitializeComponent();
    }
}
