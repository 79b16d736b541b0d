/*
 * Backs the theme popup. It lists every theme in UiConstants.AvailableThemes as a radio entry and
 * preselects the one matching the theme service's current AppTheme. Picking an entry stores that
 * theme through the service, then writes its display name into the menu view model's CurrentTheme
 * and closes the popup. Close, inherit and a radio pick all end in ClosePopup, which pops at most
 * once per instance.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Models.App.Base;
using Cynolin.AutoDb.Services.Ui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ViewModels.MenuPage.Popups;

public class ThemePopupViewModel : BaseViewModel
{
    #region Private Members

    private readonly MenuPageViewModel _menuPageViewModel;
    private readonly IThemeService _themeService;
    private ObservableCollection<RadioButtonEntry> _entries = [];
    private bool _closed;

    #endregion
    
    #region Constructor
    
    public ThemePopupViewModel(MenuPageViewModel menuPageViewModel, IThemeService themeService)
    {
        _menuPageViewModel = menuPageViewModel;
        _themeService = themeService;

        foreach (Models.App.Ui.Theme availableTheme in UiConstants.AvailableThemes)
        {
            _entries.Add(new RadioButtonEntry
            {
                Value = Enum.GetName(typeof(AppTheme), availableTheme.AppTheme),
                Description = availableTheme.DisplayName,
                Selected = availableTheme.AppTheme == _themeService.Theme.AppTheme
            });
        }

        CloseCommand = new Command(async () => await ClosePopup());
        InheritCommand = new Command(async () => await InheritAndClosePopup());
        RadioButtonClicked = new Command(async obj => await RadioSelect(obj));
    }
    
    #endregion

    #region Properties

    public ICommand CloseCommand { get; private set; }
    public ICommand InheritCommand { get; private set; }
    public ICommand RadioButtonClicked { get; private set; }
    
    public ObservableCollection<RadioButtonEntry> Entries
    {
        get => _entries;
        set
        {
            _entries = value;
            OnPropertyChanged(nameof(Entries));
        }
    }
    #endregion

    #region Private Methods

    private async Task RadioSelect(object obj)
    {
        // The command parameter is expected to be the chosen entry's Value string.
        string? value = (string)obj;

        foreach (RadioButtonEntry entry in Entries)
        {
            // Exactly the entries whose Value equals the parameter become selected; all others are
            // cleared.
            entry.Selected = entry.Value == value;
        }
        // Looks the theme up again with the same enum-name comparison and hands it to the service
        // to apply and store, before the menu label is updated.
        _themeService.SetAndStoreTheme(UiConstants.AvailableThemes.Find(theme =>
            Enum.GetName(typeof(AppTheme), theme.AppTheme) == value)!);
        OnPropertyChanged(nameof(Entries));
        await InheritAndClosePopup();
    }

    private async Task InheritAndClosePopup()
    {
        ShowSpinner(true);
        if (_entries.FirstOrDefault(e => e.Selected) != null)
        {
            // The label is read back from the service rather than from the entry, so it shows
            // whatever theme the service now holds.
            _menuPageViewModel.CurrentTheme = _themeService.Theme.DisplayName;
        }
        await ClosePopup();
        ShowSpinner(false);
    }

    private async Task ClosePopup()
    {
        // The popup leaves the stack once, whichever of selection, inherit and close comes first.
        if (_closed) return;
        // Set before the await, so a second call that arrives while PopAsync is running returns
        // early.
        _closed = true;
        await MopupService.Instance.PopAsync();
    }
    
    #endregion
}
