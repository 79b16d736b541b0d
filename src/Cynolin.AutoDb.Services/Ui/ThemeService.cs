using System.ComponentModel;
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Models.App.Ui;
using Cynolin.AutoDb.Services.Storage;

namespace Cynolin.AutoDb.Services.Ui;

/// <summary>
/// Keeps the chosen theme. Only the AppTheme name is stored under "Theme" and mapped back to one of
/// UiConstants.AvailableThemes, so Theme is never null; without a stored choice the system setting
/// applies.
/// </summary>
public class ThemeService : IThemeService
{
    private readonly IStorageService _storageService;

    public ThemeService(IStorageService storageService)
    {
        _storageService = storageService;

        var storedName = _storageService.RetrieveJsonItem<string>(StorageConstants.Theme);
        Theme = UiConstants.AvailableThemes.Find(theme => theme.AppThemeName == storedName) ?? UiConstants.System;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public Theme Theme { get; private set; }

    /// <summary>
    /// Stores the choice first, then announces it, so listeners always see the stored theme.
    /// </summary>
    public void SetAndStoreTheme(Theme theme)
    {
        _storageService.StoreJsonItem(StorageConstants.Theme, theme.AppThemeName);
        Theme = theme;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Theme)));
    }
}
