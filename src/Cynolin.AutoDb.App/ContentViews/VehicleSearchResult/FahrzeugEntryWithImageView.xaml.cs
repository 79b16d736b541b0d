/*
 * A MAUI content view whose layout is defined in its build-time compiled XAML, with no added
 * logic.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.App.ContentViews.VehicleSearchResult; 

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FahrzeugEntryWithImageView : ContentView {
	public FahrzeugEntryWithImageView() {
		// Builds the XAML-declared children; named elements stay null until this returns.
		InitializeComponent();
	}
}
