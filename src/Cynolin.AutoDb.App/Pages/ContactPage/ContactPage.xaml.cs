/*
 * Page whose XAML bindings resolve against the view model handed to its constructor.
 */
namespace Cynolin.AutoDb.App.Pages.ContactPage;

using Microsoft.Maui.Controls;
using ViewModels.Base;

public partial class ContactPage : ContentPage
{
     public ContactPage(InfoPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
