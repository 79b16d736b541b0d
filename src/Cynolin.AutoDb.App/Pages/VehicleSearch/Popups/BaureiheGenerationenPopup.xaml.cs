/*
 * Mopups popup page that builds its XAML-declared view and binds it to the view model passed into
 * the constructor.
 */
namespace Cynolin.AutoDb.App.Pages.VehicleSearch.Popups;

using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups;

using Mopups.Pages;

using System.CodeDom.Compiler;

public partial class BaureiheGenerationenPopup : PopupPage
{
    #region Constructors

    public BaureiheGenerationenPopup(BaureiheGenerationenPopupViewModel viewModel)
    {
        // The XAML elements exist before the binding context is set, so they inherit it.
        InitializeComponent();

        // BindingContext muss absichtlich hier gesetzt werden
        BindingContext = viewModel;
    }

    #endregion Constructors
}
