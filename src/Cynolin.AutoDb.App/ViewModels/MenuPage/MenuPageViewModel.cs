/*
 * Backs the menu page. Each command either navigates to a page by route name, opens one of the
 * configured external URLs, goes back to the main page, or pushes the theme popup. The view model
 * passes itself to each ThemePopupViewModel it creates, so the popup can write the chosen theme's
 * display name back into CurrentTheme. The menu label then updates through that property's change
 * notification. The app version is read from IAppInfo on every get.
 */
using System.Windows.Input;
using Cynolin.AutoDb.App.Pages.MenuPage.Popups;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.App.ViewModels.ComparisonPage;
using Cynolin.AutoDb.App.ViewModels.MenuPage.Popups;
using Cynolin.AutoDb.Models.Configuration;
using Cynolin.AutoDb.Services.Ui;
using Microsoft.Extensions.Options;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ViewModels.MenuPage;

public class MenuPageViewModel : BaseViewModel
{
    #region Private Members

    private readonly ExternalUrls _externalUrls;
    private readonly IAppInfo _appInfo;
    private readonly ComparisonPageViewModel _comparisonPageViewModel;
    private readonly IThemeService _themeService;
    private string _currentTheme;
    
    #endregion
    
    #region Constructor

    public MenuPageViewModel(IOptions<ExternalUrls> externalUrls, IAppInfo appInfo, ComparisonPageViewModel comparisonPageViewModel, IThemeService themeService)
    {
        // The URL options are read once here, and the commands below use this snapshot when they
        // run.
        _externalUrls = externalUrls.Value;
        _appInfo = appInfo;
        _comparisonPageViewModel = comparisonPageViewModel;
        _themeService = themeService;
        BackToMainCommand = new Command(async () => await BackToMain());
        ShowComparisonCommand = new Command(async () => await NavigateTo("ComparisonPage"));
        ShowInfoCommand = new Command(async () => await NavigateTo("InfoPage"));
        ShowImprintCommand = new Command(async () => await NavigateTo("ImprintPage"));
        ShowContactCommand = new Command(async () => await NavigateTo("ContactPage"));
        ShowThemePopupCommand = new Command(async () => await ShowThemePopup());
        // The URL is read from the snapshot when the command executes, not when the command is
        // created.
        ShowBecomeMemberCommand = new Command(async () => await OpenUrl(_externalUrls.BecomeMember));
        ShowRoadsideAssistenceCommand = new Command(async () => await OpenUrl(_externalUrls.RoadsideAssistance));
        // The initial label comes straight from the theme service's current theme. Writing the
        // field skips the change notification during construction.
        _currentTheme = _themeService.Theme.DisplayName;
    }
    
    #endregion

    #region Properties

    public ICommand BackToMainCommand { get; private set; }
    public ICommand ShowComparisonCommand { get; private set; }
    public ICommand ShowInfoCommand { get; private set; }
    public ICommand ShowImprintCommand { get; private set; }
    public ICommand ShowContactCommand { get; private set; }
    public ICommand ShowThemePopupCommand { get; private set; }
    public ICommand ShowBecomeMemberCommand { get; private set; }
    public ICommand ShowRoadsideAssistenceCommand { get; private set; }
    /// <summary>
    /// Computed on each read, and no change notification is ever raised for it.
    /// </summary>
    public string AppVersion => _appInfo.VersionString;

    public string CurrentTheme
    {
        get => _currentTheme;
        set
        {
            _currentTheme = value;
            OnPropertyChanged(nameof(CurrentTheme));
        }
    }
    
    #endregion

    #region Private Methods

    private async Task ShowThemePopup()
    {
        // A new popup view model is built each time the popup opens, so its radio selection
        // reflects the theme service's theme at that moment.
        ThemePopupViewModel vm = new(this, _themeService);

        await MopupService.Instance.PushAsync(new ThemePopup(vm));
    }

    #endregion
}
