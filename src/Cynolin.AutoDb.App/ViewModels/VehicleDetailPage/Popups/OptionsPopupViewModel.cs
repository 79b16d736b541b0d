/*
 * Backs the vehicle options popup, which offers two actions. One shares a web link to the
 * vehicle's catalogue page through the platform share sheet; the other opens a prefilled feedback
 * email. Both act for the vehicle held by the detail page view model and pop the popup when done.
 */
using System.Text;
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ViewModels.VehicleDetailPage.Popups;

public class OptionsPopupViewModel : BaseViewModel
{
    #region Private Members

    private readonly VehicleDetailPageViewModel _vehicleDetailPageViewModel;
    
    #endregion
    
    #region Constructor

    public OptionsPopupViewModel(VehicleDetailPageViewModel vehicleDetailPageViewModel)
    {
        _vehicleDetailPageViewModel = vehicleDetailPageViewModel;
        ShareUriCommand = new Command(async () => await ShareUri());
        DefectReportCommand = new Command(async () => await ShowDefectReport());
    }
    
    #endregion

    #region Properties

    public ICommand ShareUriCommand { get; private set; }
    public ICommand DefectReportCommand { get; private set; }
    
    #endregion

    #region Public Methods

    public async Task ShareUri()
    {
        StringBuilder uriString = new("https://www.autoclub.example/rund-ums-fahrzeug/autokatalog/marken-modelle");
        // Appends four path segments in order (brand slug, series slug, generation slug, vehicle
        // Id) and a trailing slash. For example, slugs a, b, c and Id 42 give base/a/b/c/42/.
        uriString.Append($"/{_vehicleDetailPageViewModel.Fahrzeug.Marke.MarkeSlug}");
        uriString.Append($"/{_vehicleDetailPageViewModel.Fahrzeug.Details.Eckdaten.BaureiheSlug}");
        uriString.Append($"/{_vehicleDetailPageViewModel.Fahrzeug.Details.Eckdaten.BaureiheGenerationSlug}");
        uriString.Append($"/{_vehicleDetailPageViewModel.Fahrzeug.Id}/");
        ShareTextRequest request = new()
        {
            Uri = uriString.ToString(),
            Title = "Share Web Link"
        };
        
        await Share.RequestAsync(request);
        // The popup closes only after the share request has completed.
        await ClosePopup();
    }

    #endregion
    
    #region Private Methods

    private async Task ClosePopup()
    {
        await MopupService.Instance.PopAsync();
    }

    private async Task ShowDefectReport()
    {

        // On devices that cannot compose email nothing is opened, but the popup still closes.
        if (Email.Default.IsComposeSupported)
        {
            string subject = "Autoclub Autodatenbank App";
            string[] recipients = ["feedback@autoclub.example"];
            // The recipient array is spread into the message's To list.
            EmailMessage message = new()
            {
                Subject = subject,
                To = [..recipients]
            };

            await Email.Default.ComposeAsync(message);
        }

        await ClosePopup();

    }
    
    #endregion
}
