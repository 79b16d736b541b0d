/*
 * A MAUI content view whose constructor just loads its paired XAML layout.
 */
using Microsoft.Maui.Controls;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail.Rueckrufe;

public partial class RueckrufeListView : ContentView
{
	public RueckrufeListView()
	{
		// Without this call, the controls declared in XAML are never created.
		InitializeComponent();
	}
}
