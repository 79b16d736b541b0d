namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class CrashtestView
{
    public CrashtestView()
    {
        // Loads the XAML layout; named elements are null until this runs.
        InitializeComponent();
        // The visible content is built in code on top of the XAML resources.
        BuildContent();
    }
}
