using Cynolin.AutoDb.App.Pages.VehicleDetailPage;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage.Popups;
using Cynolin.AutoDb.Models.Apil.BaseData.Suche;
using Cynolin.AutoDb.Platform;
using Mopups.Services;
using Xunit;
using Xunit.Abstractions;

namespace Cynolin.AutoDb.Tests;

[Collection(nameof(SpeicherCollection))]
public class DetailJobsTests(BackendFixture backend, ITestOutputHelper output) : IClassFixture<BackendFixture>, IDisposable
{
    private readonly string _phone = Path.Combine(Path.GetTempPath(), "autodb-tests", Guid.NewGuid().ToString("N"));

    public void Dispose() => Directory.Delete(_phone, true);

    private async Task<VehicleDetailPageViewModel> Oeffne(int id)
    {
        var app = PhoneApp.Start(_phone, backend.Url);
        app.ViewModel<InfoPageViewModel>().BackToMainCommand.Execute(null);
        await Shell.Current.GoToAsync("VehicleDetailPage", new Dictionary<string, object> { { "Fahrzeuge", new Fahrzeuge { Id = id } } });
        var detail = app.ViewModel<VehicleDetailPageViewModel>();
        await PhoneApp.Until(() => detail.Fahrzeug.FullyLoaded && !detail.SpinnerVisible);
        return detail;
    }

    private static async Task Waehle(VehicleDetailPageViewModel detail, string modul)
    {
        detail.FahrzeugdatenAuswahlPopupCommand.Execute(null);
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 1);
        var popup = (FahrzeugdatenAuswahlPopupViewModel)MopupService.Instance.PopupStack[0].BindingContext;
        popup.SelectedModule = popup.ListModules.Single(m => m.Name == modul);
        popup.InheritCommand.Execute(null);
    }

    [Fact]
    public async Task Erkunden2()
    {
        var detail = await Oeffne(1001);
        var n = PlatformStandIn.Requests.Count;
        detail.AutotestPdfTestberichtCommand.Execute(null);
        await PhoneApp.Until(() => PlatformStandIn.Requests.Count >= n + 1);
        await Waehle(detail, "Gebrauchtwageninfo");
        await PhoneApp.Until(() => detail.Gebrauchtwageninfo.PdfUrl != null);
        detail.GebrauchtwageninfoPdfCommand.Execute(null);
        await PhoneApp.Until(() => PlatformStandIn.Requests.Count >= n + 2);
        detail.OptionsCommand.Execute(null);
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 1);
        var opt = (OptionsPopupViewModel)MopupService.Instance.PopupStack[0].BindingContext;
        opt.ShareUriCommand.Execute(null);
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 0);
        detail.OptionsCommand.Execute(null);
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 1);
        ((OptionsPopupViewModel)MopupService.Instance.PopupStack[0].BindingContext).DefectReportCommand.Execute(null);
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 0);
        foreach (var r in PlatformStandIn.Requests.Skip(n)) output.WriteLine(r.ToString());
        detail.LargeViewCommand.Execute(detail.Fahrzeug.Assets.ImageUrls[1].Url);
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 1);
        output.WriteLine(MopupService.Instance.PopupStack[0].GetType().Name + " " + detail.VehicleImgLargeViewUrl);
        await MopupService.Instance.PopAsync();
        detail.ShowVrCommand.Execute(null);
        await PhoneApp.Until(() => Shell.Current.CurrentPage.BindingContext is Cynolin.AutoDb.App.ViewModels.VrPage.VrPageViewModel);
        var vr = (Cynolin.AutoDb.App.ViewModels.VrPage.VrPageViewModel)Shell.Current.CurrentPage.BindingContext;
        output.WriteLine(vr.WebViewSource);
        vr.BackCommand.Execute(null);
        await PhoneApp.Until(() => Shell.Current.CurrentPage.BindingContext == detail);
        detail.BackToMainCommand.Execute(null);
        await PhoneApp.Until(() => Shell.Current.CurrentPage.BindingContext is Cynolin.AutoDb.ViewModels.MainPage.MainPageViewModel { LastViewedCars.Count: > 0 });
        var main = (Cynolin.AutoDb.ViewModels.MainPage.MainPageViewModel)Shell.Current.CurrentPage.BindingContext;
        output.WriteLine("last: " + string.Join(",", main.LastViewedCars.Select(c => c.Fahrzeug.Id + ":" + c.Fahrzeug.FullyLoaded)));
        // restart, offline, open last viewed
        var app = PhoneApp.Start(_phone, backend.Url);
        main = app.ViewModel<Cynolin.AutoDb.ViewModels.MainPage.MainPageViewModel>();
        await PhoneApp.Until(() => main.LastViewedCars?.Count > 0);
        output.WriteLine("last after restart: " + string.Join(",", main.LastViewedCars.Select(c => c.Fahrzeug.Id + ":" + c.Fahrzeug.FullyLoaded + ":" + (c.Fahrzeug.Kosten != null))));
        PlatformStandIn.Connectivity.NetworkAccess = NetworkAccess.None;
        main.LastViewedCars[0].ShowCarCommand.Execute(main.LastViewedCars[0].Fahrzeug);
        await PhoneApp.Until(() => app.Page.BindingContext is VehicleDetailPageViewModel { OfflineVisible: true });
        var d2 = app.ViewModel<VehicleDetailPageViewModel>();
        await Task.Delay(500);
        output.WriteLine($"offline={d2.OfflineVisible} spinner={d2.SpinnerVisible} failed={typeof(VehicleDetailPageViewModel).GetField("_failedMethod", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(d2)}");
        PlatformStandIn.Connectivity.NetworkAccess = NetworkAccess.Internet;
        await d2.RecoverAfterInternetException();
        await Task.Delay(1000);
        output.WriteLine($"after retry offline={d2.OfflineVisible} spinner={d2.SpinnerVisible} full={d2.Fahrzeug.FullyLoaded} imgs={d2.Fahrzeug.Assets?.ImageUrls?.Count} vr={d2.VrVisible} multi={d2.MultiImageMode} autotest={d2.Autotests.LoadedAutotest?.KfzId}");
    }

    [Fact]
    public async Task Erkunden()
    {
        var detail = await Oeffne(1001);
        output.WriteLine($"{detail.Fahrzeug.Id} multi={detail.MultiImageMode} single={detail.SingleImageUrl} vr={detail.VrVisible} {detail.Fahrzeug.Assets.ImageUrl360}");
        output.WriteLine($"imgs={string.Join(",", detail.Fahrzeug.Assets.ImageUrls.Select(u => u.Url))}");
        output.WriteLine($"autotest={detail.Autotests.LoadedAutotest?.KfzId} similar={detail.Autotests.SimilarAutotests.Count} fazit={detail.Fazit?.ShowMehrLesen}");
        detail.FahrzeugdatenAuswahlPopupCommand.Execute(null);
        await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 1);
        var popup = (FahrzeugdatenAuswahlPopupViewModel)MopupService.Instance.PopupStack[0].BindingContext;
        output.WriteLine(string.Join(", ", popup.ListModules.Select(m => $"{m.Name}={m.Enabled}")));
        while (MopupService.Instance.PopupStack.Count > 0) await MopupService.Instance.PopAsync();
        foreach (var name in new[] { "Technische Daten", "Gebrauchtwageninfo", "Ecotest", "Laufende Kosten", "Rückrufe & Mängel", "Crashtest", "Allgemeine Daten" })
        {
            detail.FahrzeugdatenAuswahlPopupCommand.Execute(null);
            await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 1);
            var p = (FahrzeugdatenAuswahlPopupViewModel)MopupService.Instance.PopupStack[0].BindingContext;
            p.SelectedModule = p.ListModules.Single(m => m.Name == name);
            p.InheritCommand.Execute(null);
            await PhoneApp.Until(() => detail.SelectedModule.Name == name.ToUpper());
            var d = detail.DisplayState;
            output.WriteLine($"{name}: {d.Allgemeinedaten}{d.TechnischeDaten}{d.Gebrauchtwageninfo}{d.Ecotest}{d.LaufendeKosten}{d.PannenMaengelUndRueckrufe}{d.Crashtest} fazit={detail.Fazit?.FazitShort?[..Math.Min(30, detail.Fazit.FazitShort.Length)]} tech={detail.TechnischeDatenListe?.Count} rw={detail.ReichweiteElektrisch} gw={detail.Gebrauchtwageninfo?.PdfUrl} eco={detail.BaureiheEcoTest?.TestObjekt?.Datenblatt?.CynolinVerbrauchAutobahn} kosten={detail.KostenLaufzeit?.Monate} recalls={detail.PanneRueckruf.RecallsVisible}/{detail.PanneRueckruf.MaengelVisible}/{detail.PanneRueckruf.PannenStatistikVisible} crash={detail.Crashtest?.Count}:{string.Join("|", detail.Crashtest?.Select(c => c.Bezeichnung) ?? [])}");
        }
        foreach (var id in new[] { 1002, 1010, 1004 })
        {
            await Shell.Current.GoToAsync("VehicleDetailPage", new Dictionary<string, object> { { "Fahrzeuge", new Fahrzeuge { Id = id } } });
            var v = (VehicleDetailPageViewModel)Shell.Current.CurrentPage.BindingContext;
            await PhoneApp.Until(() => v.Fahrzeug.FullyLoaded && !v.SpinnerVisible);
            output.WriteLine($"{id}: multi={v.MultiImageMode} single={v.SingleImageUrl} vr={v.VrVisible} autotest={v.Autotests.LoadedAutotest?.KfzId} similar={string.Join(",", v.Autotests.SimilarAutotests.Select(a => a.KfzId))} rw={v.ReichweiteElektrisch}");
            v.FahrzeugdatenAuswahlPopupCommand.Execute(null);
            await PhoneApp.Until(() => MopupService.Instance.PopupStack.Count == 1);
            var pp = (FahrzeugdatenAuswahlPopupViewModel)MopupService.Instance.PopupStack[0].BindingContext;
            output.WriteLine(string.Join(", ", pp.ListModules.Select(m => $"{m.Name}={m.Enabled}")));
            await MopupService.Instance.PopAsync();
        }
    }
}
