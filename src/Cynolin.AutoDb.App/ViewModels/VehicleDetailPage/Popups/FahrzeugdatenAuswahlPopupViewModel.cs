/*
 * Backs the popup for choosing which section of a vehicle's detail page to show. It builds a fixed
 * list of seven modules. Each optional module is enabled only when the matching data on the detail
 * page's FahrzeugModel is non-null. The list height comes from the item count, capped by the space
 * the display service reports. Inherit hands the selected module to the detail page view model
 * through TempSelectedModule and pops the popup, but does nothing while a disabled module is
 * selected.
 */
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Cynolin.AutoDb.Services.Ui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ViewModels.VehicleDetailPage.Popups;

public class FahrzeugdatenAuswahlPopupViewModel : BaseViewModel
{
    #region Private Members

    private readonly FahrzeugModel _fahrzeugModel;
    private readonly VehicleDetailPageViewModel _vehicleDetailPageViewModel;
    private readonly IDisplayService _displayService;
    private FahrzeugModuleDisplayData _selectedModule;
    private double _collectionHeight;
    
    #endregion
    
    #region Constructor

    public FahrzeugdatenAuswahlPopupViewModel(VehicleDetailPageViewModel vehicleDetailPageViewModel,
        IDisplayService displayService)
    {
        _vehicleDetailPageViewModel = vehicleDetailPageViewModel;
        _displayService = displayService;
        // The vehicle is read once at construction, so the detail page's Fahrzeug must already be
        // set when the popup is created.
        _fahrzeugModel = vehicleDetailPageViewModel.Fahrzeug;
        _selectedModule = new FahrzeugModuleDisplayData();
        CloseCommand = new Command(async () => await ClosePopup());
        // The list must exist before FetchCategories adds to it. The height is computed afterwards
        // because it depends on the item count.
        ListModules = [];
        InheritCommand = new Command(async () => await InheritAndClosePopup());

        FetchCategories();
        CalculateCollectionHeight();
    }

    #endregion

    #region Properties

    public List<FahrzeugModuleDisplayData> ListModules { get; set; }
    public ICommand CloseCommand { get; private set; }
    public ICommand InheritCommand { get; private set; }

    /// <summary>
    /// Set by the view's selection without raising a change notification. Until then it holds the
    /// empty instance created in the constructor.
    /// </summary>
    public FahrzeugModuleDisplayData SelectedModule
    {
        get => _selectedModule;
        set => _selectedModule = value;
    }

    public double CollectionHeight
    {
        get => _collectionHeight;
        set
        {
            _collectionHeight = value;
            OnPropertyChanged(nameof(CollectionHeight));
        }
    }
    
    #endregion

    #region Private Methods

    private void FetchCategories()
    {
        AddModule("Allgemeine Daten", "car", true);
        AddModule("Technische Daten", "chartdonut", true);
        AddModule("Gebrauchtwageninfo", "information_outline", _fahrzeugModel.Gebrauchtwageninfo != null);
        AddModule("Ecotest", "ecoleafe", _fahrzeugModel.Ecotest != null);
        AddModule("Laufende Kosten", "money", _fahrzeugModel.Kosten != null);
        AddModule("Rückrufe & Mängel", "maintenance",
            _fahrzeugModel.PannenUndMaengel != null || _fahrzeugModel.Rueckrufe != null);
        // The last flag hides the separator below the final row.
        AddModule("Crashtest", "caraccident", _fahrzeugModel.Crashtest != null, true);
        
        OnPropertyChanged(nameof(ListModules));
    }

    private void AddModule(string name, string icon, bool enabled, bool last = false)
    {
        ListModules.Add(new FahrzeugModuleDisplayData
        {
            Name = name,
            Icon = icon,
            Enabled = enabled,
            SeparatorVisible = !last
        });
    }

    private void CalculateCollectionHeight()
    {
        // HasUnevenRows does not work, workaround with estimated static height for each element:
        _collectionHeight = ListModules.Count * 44;

        double maxHeight = _displayService.CalculateRestHeight(DeviceDisplay.Current.MainDisplayInfo, 120);
        if (maxHeight < _collectionHeight)
        {
            // Capped at the remaining display height. For example, a maximum of 250 reduces 308 to
            // 250, while a larger maximum leaves 308.
            _collectionHeight = maxHeight;
        }
        
        OnPropertyChanged(nameof(CollectionHeight));
    }

    private async Task InheritAndClosePopup()
    {
        // Tapping inherit on a disabled module leaves the popup open and the detail page
        // unchanged.
        if (!SelectedModule.Enabled)
            return;

        ShowSpinner(true);
        _vehicleDetailPageViewModel.TempSelectedModule = SelectedModule;
        await ClosePopup();
        ShowSpinner(false);
    }

    private async Task ClosePopup()
    {
        await MopupService.Instance.PopAsync();
    }
    
    #endregion
}
