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

        // The view model follows display changes only while the page is loaded, so the display
        // object does not keep a page that has been left alive.
        Loaded += (_, _) => viewModel.FollowDisplay(true);
        Unloaded += (_, _) => viewModel.FollowDisplay(false);
    }
}
