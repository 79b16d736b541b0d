/*
 * Builds the app once at start. It reads the embedded settings file, binds five of its sections to
 * options classes, and registers platform objects, services, pages and view models in the
 * container. It then builds the app and publishes the service provider through Ioc. Services and
 * the main page with its view model live once for the whole run, while every other page and view
 * model is created anew on each resolve. All registrations must happen before Build, and
 * Ioc.Current stays null until the end of this method.
 */
using System.Reflection;
using CommunityToolkit.Maui;
using Cynolin.AutoDb.App.Pages.ComparisonPage;
using Cynolin.AutoDb.App.Pages.ContactPage;
using Cynolin.AutoDb.App.Pages.ImprintPage;
using Cynolin.AutoDb.App.Pages.InfoPage;
using Cynolin.AutoDb.App.Pages.MarkenListPage;
using Cynolin.AutoDb.App.Pages.MenuPage;
using Cynolin.AutoDb.App.Pages.VehicleDetailPage;
using Cynolin.AutoDb.App.Pages.VehicleSearch;
using Cynolin.AutoDb.App.Pages.VehicleSearchResult;
using Cynolin.AutoDb.App.Pages.VrPage;
using Cynolin.AutoDb.App.Pages.Walkthrough;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.App.ViewModels.ComparisonPage;
using Cynolin.AutoDb.App.ViewModels.MarkenListPage;
using Cynolin.AutoDb.App.ViewModels.MenuPage;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchPage;
using Cynolin.AutoDb.App.ViewModels.VehicleSearchResultPage;
using Cynolin.AutoDb.App.ViewModels.VrPage;
using Cynolin.AutoDb.Models.Configuration;
using Cynolin.AutoDb.Services.Base;
using Cynolin.AutoDb.Services.Comparison;
using Cynolin.AutoDb.Services.Fahrzeug;
using Cynolin.AutoDb.Services.ParkingSpot;
using Cynolin.AutoDb.Services.Storage;
using Cynolin.AutoDb.Services.Ui;
using Cynolin.AutoDb.Services.VehicleSearch;
using Cynolin.AutoDb.ViewModels.MainPage;
using Microsoft.Extensions.Configuration;

namespace Cynolin.AutoDb.App;

/// <summary>
/// The app's start: the platform calls CreateMauiApp once and shows the window of the App it builds.
/// </summary>
public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        // App is only named here, not created; the platform instantiates it from the built
        // container after this method returns.
        builder.UseMauiApp<App>().UseMauiCommunityToolkit();

        // Settings ship inside the app as appsettings.json, one section per settings class.
        using var settings = Assembly.GetExecutingAssembly().GetManifestResourceStream("Cynolin.AutoDb.App.appsettings.json");
        // The resource name is the default namespace plus the file name, so renaming either
        // changes it. The using keeps the stream open until the method returns, which is after
        // Build.
        builder.Configuration.AddJsonStream(settings);
        // Each class binds to the section of its own name; for example, BackendSettings reads the
        // "BackendSettings" object, and consumers receive it as IOptions<BackendSettings>. A
        // missing section leaves the class with its default property values.
        builder.Services.Configure<BackendSettings>(builder.Configuration.GetSection(nameof(BackendSettings)));
        builder.Services.Configure<AssetSettings>(builder.Configuration.GetSection(nameof(AssetSettings)));
        builder.Services.Configure<ExternalUrls>(builder.Configuration.GetSection(nameof(ExternalUrls)));
        builder.Services.Configure<GeneralSettings>(builder.Configuration.GetSection(nameof(GeneralSettings)));
        builder.Services.Configure<SearchSettings>(builder.Configuration.GetSection(nameof(SearchSettings)));

        // The generic type is inferred from the static type of each instance, so these register as
        // IConnectivity, IAppInfo and IDeviceInfo, and services can take the platform instances as
        // constructor parameters.
        builder.Services.AddSingleton(Connectivity.Current);
        builder.Services.AddSingleton(AppInfo.Current);
        builder.Services.AddSingleton(DeviceInfo.Current);

        // Services keep caches and the car lists in memory, so each exists once.
        builder.Services.AddSingleton<IStorageService, StorageService>();
        // Each interface resolves to one instance, created on first request; registration order
        // does not matter, because the container builds dependencies when they are asked for.
        builder.Services.AddSingleton<IVersionService, VersionService>();
        builder.Services.AddSingleton<ILastViewedCarsService, LastViewedCarsService>();
        builder.Services.AddSingleton<IParkingSpotService, ParkingSpotService>();
        builder.Services.AddSingleton<IComparisonTableService, ComparisonTableService>();
        builder.Services.AddSingleton<IApiClientService, ApiClientService>();
        builder.Services.AddSingleton<IAssetUrlService, AssetUrlService>();
        builder.Services.AddSingleton<IFahrzeugService, FahrzeugService>();
        builder.Services.AddSingleton<IMarkeService, MarkeService>();
        builder.Services.AddSingleton<IBaureiheService, BaureiheService>();
        builder.Services.AddSingleton<IBaureiheGenerationService, BaureiheGenerationService>();
        builder.Services.AddSingleton<IVehicleSearchService, VehicleSearchService>();
        builder.Services.AddSingleton<IAlertService, AlertService>();
        builder.Services.AddSingleton<IDisplayService, DisplayService>();
        builder.Services.AddSingleton<IThemeService, ThemeService>();

        // The main page is the shell's root; every other page is made anew when it is navigated to.
        builder.Services.AddSingleton<MainPageViewModel>();
        builder.Services.AddSingleton<MainPage>();
        // Each resolve gives a new page and a new view model, so no search results or other state
        // carry over from an earlier visit.
        builder.Services.AddTransient<MarkenListPageViewModel>();
        builder.Services.AddTransient<MarkenListPage>();
        builder.Services.AddTransient<VehicleSearchPageViewModel>();
        builder.Services.AddTransient<VehicleSearchPage>();
        builder.Services.AddTransient<VehicleSearchResultPageViewModel>();
        builder.Services.AddTransient<VehicleSearchResultPage>();
        builder.Services.AddTransient<VehicleDetailPageViewModel>();
        builder.Services.AddTransient<VehicleDetailPage>();
        builder.Services.AddTransient<ComparisonPageViewModel>();
        builder.Services.AddTransient<ComparisonPage>();
        builder.Services.AddTransient<MenuPageViewModel>();
        builder.Services.AddTransient<MenuPage>();
        builder.Services.AddTransient<VrPageViewModel>();
        builder.Services.AddTransient<VrPage>();
        builder.Services.AddTransient<InfoPageViewModel>();
        builder.Services.AddTransient<InfoPage>();
        // These five pages have no view model registered here.
        builder.Services.AddTransient<ContactPage>();
        builder.Services.AddTransient<ImprintPage>();
        builder.Services.AddTransient<TestInfoPage>();
        builder.Services.AddTransient<BerechnenInfoPage>();
        builder.Services.AddTransient<WalkthroughPage>();

        // After Build the service collection is read-only, so every registration must come before
        // this line.
        var app = builder.Build();
        // Until this assignment Ioc.Current is null.
        Ioc.Current = app.Services;
        return app;
    }
}
