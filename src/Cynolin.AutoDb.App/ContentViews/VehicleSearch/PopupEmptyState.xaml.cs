namespace Cynolin.AutoDb.App.ContentViews.VehicleSearch;

/// <summary>
/// Fills the list area of a selection popup when its search text matches no entry; the popup
/// switches it with IsVisible.
/// </summary>
public partial class PopupEmptyState : ContentView
{
	public PopupEmptyState()
	{
		InitializeComponent();
	}
}
