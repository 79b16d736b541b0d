using Cynolin.AutoDb.App.ViewModels.VrPage;
using Microsoft.Maui.Controls;

namespace Cynolin.AutoDb.App.Pages.VrPage;

public partial class VrPage : ContentPage
{
    /// <summary>
    /// Initialisiert die <see cref="VrPage"/>
    /// </summary>
    /// <param name="viewModel">Das Datenmodell</param>
    public VrPage(VrPageViewModel viewModel)
    {
        // Must run before BindingContext is set so the XAML bindings attach to the loaded
        // controls.
        InitializeComponent();

        // The injected view model supplies the close command, background colour and HTML.
        BindingContext = viewModel;
    }
}
