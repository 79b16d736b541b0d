/*
 * Content view whose layout comes entirely from its paired XAML markup.
 */
using Cynolin.AutoDb.App.ViewModels;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class PannenMaengelView : ContentView
{
	public PannenMaengelView()
	{
		// Builds the controls declared in the XAML.
		InitializeComponent();
	}
}
