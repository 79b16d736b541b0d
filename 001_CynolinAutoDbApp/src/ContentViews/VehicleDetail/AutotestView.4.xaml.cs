using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using CommunityToolkit.Maui.Markup;
using MetroLog;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class AutotestView
{
    /// <summary>
    /// Code-behind for the XAML-defined autotest results panel.
    /// </summary>
    public AutotestView()
    {
        // Builds the XAML-declared elements; must run before anything touches them.
        InitializeComponent();
    }
}
