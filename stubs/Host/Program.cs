// Stand-in for the phone: it does the platform's part of starting the app (install the platform, build the app,
// open its window so Shell shows the main page) and then prints what the main page shows, since nothing is drawn.
using Cynolin.AutoDb.App;
using Cynolin.AutoDb.App.Pages.Walkthrough;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Platform;
using Cynolin.AutoDb.ViewModels.MainPage;

PlatformStandIn.Install();
var window = PhoneWindow.Open(MauiProgram.CreateMauiApp());
var shell = (Shell)window.Page;

if (shell.CurrentPage is WalkthroughPage walkthrough)
{
    Console.WriteLine("Walkthrough shown (first run); the user taps LOS GEHT'S.");
    ((InfoPageViewModel)walkthrough.BindingContext).BackToMainCommand.Execute(null);
}

var main = (MainPageViewModel)shell.CurrentPage.BindingContext;
for (var waited = 0; waited < 100 && (main.SpinnerVisible || main.SuggestedMarken == null) && !main.OfflineVisible; waited++)
{
    await Task.Delay(100);
}

if (main.OfflineVisible)
{
    Console.WriteLine("Offline view: keine Internetverbindung, ERNEUT LADEN");
    return;
}
Console.WriteLine("Main page");
Console.WriteLine("  Marken: " + string.Join(" | ", main.SuggestedMarken.Select(marke => marke.Bezeichnung)));
Console.WriteLine("  Zuletzt angesehen: " + string.Join(" | ", main.LastViewedCars.Select(car => car.Fahrzeug.Details?.Eckdaten?.Fahrzeug)));
Console.WriteLine($"  Mein Vergleich: {main.ParkedCars.Count} von 4 belegt");
foreach (var car in main.ParkedCars)
{
    Console.WriteLine("    " + car.Fahrzeug.Details?.Eckdaten?.Fahrzeug);
}
