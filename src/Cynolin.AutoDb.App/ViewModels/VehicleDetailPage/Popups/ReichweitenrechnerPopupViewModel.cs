/*
 * Backs the range calculator popup. It holds the electric range passed in by the caller, exposes
 * it as a bindable property that raises change notification, and offers a close command.
 */
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Microsoft.Maui.Controls;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ViewModels.VehicleDetailPage.Popups;

public class ReichweitenrechnerPopupViewModel : BaseViewModel
{
    #region Private Members

    private int _reichweiteElektrisch;
    
    #endregion
    
    #region Constructor

    public ReichweitenrechnerPopupViewModel(int reichweiteElektrisch)
    {
        _reichweiteElektrisch = reichweiteElektrisch;
        CloseCommand = new Command(async () => await ClosePopup());
    }
    
    #endregion

    #region Properties

    public int ReichweiteElektrisch
    {
        get => _reichweiteElektrisch;
        set
        {
            _reichweiteElektrisch = value;
            OnPropertyChanged(nameof(ReichweiteElektrisch));
        }
    }

    public ICommand CloseCommand { get; private set; }
    
    #endregion

    #region Private Methods

    /// <summary>
    /// Pops the top popup of the Mopups stack; it is protected so derived view models can reuse it.
    /// </summary>
    protected async Task ClosePopup()
    {
        await MopupService.Instance.PopAsync();
    }
    
    #endregion
}
