/*
 * A Mopups popup page that builds its compiled XAML layout and binds it to the view model passed
 * to its constructor.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage.Popups;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Animations;
using Mopups.Pages;

namespace Cynolin.AutoDb.App.Pages.VehicleDetailPage.Popups;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ImageLargeViewPopup : PopupPage
{
    public ImageLargeViewPopup(ImageLargeViewPopupViewModel viewModel)
    {
        InitializeComponent();
        // Assigned after InitializeComponent, so XAML bindings resolve against this view model.
        BindingContext = viewModel;
    }
}
