/*
 * Backs the full-size image popup. It copies the large image URL from the detail page view model
 * once and offers a command that pops the popup.
 */
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Microsoft.Maui.Controls;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ViewModels.VehicleDetailPage.Popups;

public class ImageLargeViewPopupViewModel : BaseViewModel
{
    #region Private Members

    private readonly VehicleDetailPageViewModel _vehicleDetailPageViewModel;
    
    #endregion
    
    #region Constructor
    
    public ImageLargeViewPopupViewModel(VehicleDetailPageViewModel vehicleDetailPageViewModel)
    {
        _vehicleDetailPageViewModel = vehicleDetailPageViewModel;
        // Copied at construction, so later changes on the detail page do not reach this popup, and
        // the setter raises no notification.
        ImageUrl = _vehicleDetailPageViewModel.VehicleImgLargeViewUrl;
        CloseCommand = new Command(async () => await ClosePopup());
    }
    
    #endregion
    
    #region Properties
    
    public ICommand CloseCommand { get; private set; }
    public string ImageUrl { get; set; }

    #endregion

    #region Private Methods

    private async Task ClosePopup()
    {
        await MopupService.Instance.PopAsync();
    }
    #endregion
    
}
