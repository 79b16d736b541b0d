// Stand-in for the phone's window: what the platform does after MauiProgram.CreateMauiApp() to show the app
// (give the App and its window the app's MauiContext, let Shell realize and show its first page) and
// the phone's alert dialogs, answered by the user standing in front of it.
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace Cynolin.AutoDb.Platform;

public static class PhoneWindow
{
    /// <summary>The user's answer to every alert with two buttons: true taps the accept button.</summary>
    public static bool AlertAnswer { get; set; } = true;

    /// <summary>
    /// Creates the App's window and shows it: the shell's first page is created from the app's services
    /// and its OnAppearing runs, as on a phone.
    /// </summary>
    public static Window Open(MauiApp mauiApp)
    {
        var application = mauiApp.Services.GetRequiredService<IApplication>();
        // Views not yet in the window, such as a template's view being built, animate through the App's context.
        var applicationHandler = new StandInHandler<IApplication>();
        applicationHandler.SetMauiContext(new MauiContext(mauiApp.Services));
        ((Application)application).Handler = applicationHandler;
        var window = (Window)application.CreateWindow(null);
        var handler = new StandInHandler<IWindow>();
        handler.SetMauiContext(new MauiContext(new PhoneServices(mauiApp.Services)));
        window.Handler = handler;
        // A page with a handler counts as shown on the platform, so its alerts reach the window.
        window.Page.Handler = new PageStandInHandler();
        ((IWindow)window).Created();
        ((IWindow)window).Activated();
        if (window.Page is Shell shell)
        {
            ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
        }
        return window;
    }

    private static Task<bool> ShowAlert(Page page, AlertArguments alert)
    {
        var answer = alert.Accept != null && AlertAnswer;
        PlatformStandIn.Record(new DeviceRequest("Alert", alert.Title, $"{alert.Message} -> {(answer ? alert.Accept : alert.Cancel)}"));
        return Task.FromResult(answer);
    }

    /// <summary>The app's services, plus the phone's alert dialog under the key MAUI asks for.</summary>
    private sealed class PhoneServices(IServiceProvider services) : IKeyedServiceProvider
    {
        public object GetService(Type serviceType) => services.GetService(serviceType);

        public object GetKeyedService(Type serviceType, object serviceKey) =>
            "Microsoft.Maui.Controls.DisplayAlert".Equals(serviceKey)
                ? new Func<Page, AlertArguments, Task<bool>>(ShowAlert)
                : (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} {serviceKey}");
    }

    /// <summary>An app or window handler without a native view: it only hands the MauiContext on.</summary>
    private sealed class StandInHandler<TElement>() : ElementHandler<TElement, object>(new PropertyMapper<TElement>())
        where TElement : class, IElement
    {
        protected override object CreatePlatformElement() => new();
    }

    private sealed class PageStandInHandler() : ViewHandler<IView, object>(new PropertyMapper<IView>())
    {
        protected override object CreatePlatformView() => new();
    }
}
