namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class CrashtestView : ContentView
{
}
