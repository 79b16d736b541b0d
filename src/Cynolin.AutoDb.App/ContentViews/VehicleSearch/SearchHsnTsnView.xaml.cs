/*
 * MAUI content view whose code only loads its XAML-declared layout.
 */
namespace Cynolin.AutoDb.App.ContentViews.VehicleSearch
{
	public partial class SearchHsnTsnView : global::Microsoft.Maui.Controls.ContentView
	{
		public SearchHsnTsnView()
		{
			// Without this call the view would show no XAML-declared controls.
			InitializeComponent();
		}
	}
}
