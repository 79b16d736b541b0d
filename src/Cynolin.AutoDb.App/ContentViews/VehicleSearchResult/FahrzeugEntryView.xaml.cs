/*
 * MAUI content view whose constructor only builds its layout from the paired XAML.
 */
using Microsoft.Maui.Controls;
namespace Cynolin.AutoDb.App.ContentViews.VehicleSearchResult;
public partial class FahrzeugEntryView : ContentView
{
	public FahrzeugEntryView()
	{
		InitializeComponent();
	}
}
