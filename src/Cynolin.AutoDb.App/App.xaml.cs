using Cynolin.AutoDb.Services.Ui;

namespace Cynolin.AutoDb.App;

public partial class App
{
    private readonly IThemeService _themeService;

    public App(IThemeService themeService)
    {
        InitializeComponent();

        _themeService = themeService;

        MainPage = new AppShell();

        Microsoft.Maui.Handlers.EntryHandler.Mapper.AppendToMapping("BorderlessEntry", (handler, view) =>
        {
#if ANDROID
            handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
#endif
        });

        SetTheme();

        _themeService.PropertyChanged += OnThemePropertyChanged;
    }

    private void SetTheme()
    {
        if (_themeService.Theme != null)
        {
            UserAppTheme = _themeService.Theme.AppTheme;
        }
        else
        {
            UserAppTheme = AppTheme.Unspecified;
        }
    }

    private void OnThemePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(_themeService.Theme))
        {
            SetTheme();
        }
    }
}
