/*
 * Exposes the current Theme, raises property-change notifications, and stores a newly set theme.
 */
using System.ComponentModel;
using Cynolin.AutoDb.Models.App.Ui;

namespace Cynolin.AutoDb.Services.Ui;

public interface IThemeService : INotifyPropertyChanged
{
    Theme Theme { get; }
    void SetAndStoreTheme(Theme theme);
}
