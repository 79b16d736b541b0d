/*
 * Tests services that keep state in the platform's preferences: VersionService's first-run and
 * version flags, LastViewedCarsService's recent cars, and ParkingSpotService's spots. The
 * constructor installs the platform over a new data folder and Dispose deletes it. Neustart
 * installs it again over the same folder, so a new service instance shows only what was stored.
 * The collection runs without parallelism because installing swaps the preferences that every test
 * shares.
 */
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Cynolin.AutoDb.Models.App.ParkingSpot.Enums;
using Cynolin.AutoDb.Models.Configuration;
using Cynolin.AutoDb.Platform;
using Cynolin.AutoDb.Services.Fahrzeug;
using Cynolin.AutoDb.Services.ParkingSpot;
using Cynolin.AutoDb.Services.Storage;
using Microsoft.Extensions.Options;
using Xunit;

namespace Cynolin.AutoDb.Tests;

/// <summary>Storage tests swap the phone's preferences, so they run apart from all other tests.</summary>
[CollectionDefinition(nameof(SpeicherCollection), DisableParallelization = true)]
public class SpeicherCollection;

/// <summary>
/// The storage services over the platform's preferences; each test starts on an empty phone, and
/// "restart" installs the platform again over the same data folder.
/// </summary>
[Collection(nameof(SpeicherCollection))]
public class StorageServicesTests : IDisposable
{
    private readonly string _datenOrdner = Path.Combine(Path.GetTempPath(), "autodb-tests", Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Runs before each test, so every test starts with empty preferences.
    /// </summary>
    public StorageServicesTests() => PlatformStandIn.Install(_datenOrdner);

    public void Dispose() => Directory.Delete(_datenOrdner, true);

    /// <summary>
    /// Installing over the same folder keeps stored values while dropping in-memory state, as a
    /// restart of the app would.
    /// </summary>
    private void Neustart() => PlatformStandIn.Install(_datenOrdner);

    private static FahrzeugModel Auto(int id) => new() { Id = id };

    private static VersionService Versionen(float version) =>
        new(new StorageService(), Options.Create(new GeneralSettings { Version = version }));

    [Fact]
    public void VersionService_ErkenntErstenStartUndNeueVersion()
    {
        var service = Versionen(1.2f);
        // With nothing stored, the service reports a first run and a changed version.
        Assert.True(service.IsFirstRun());
        Assert.True(service.HasVersionChanged());

        service.SetCurrentVersionToStorage();
        service.DisableFirstRun();
        Neustart();

        // After storing 1.2 and turning off first run, 1.2 is unchanged and 1.3 counts as new.
        // First run stays off whatever the version.
        Assert.False(Versionen(1.2f).IsFirstRun());
        Assert.False(Versionen(1.2f).HasVersionChanged());
        Assert.True(Versionen(1.3f).HasVersionChanged());
        Assert.False(Versionen(1.3f).IsFirstRun());
    }

    [Fact]
    public async Task LastViewedCars_NeuesteZuerstHoechstensDreiOhneDoppelte()
    {
        var service = new LastViewedCarsService(new StorageService(), new KeinAbruf());
        // Loads the stored list first; the AddCar calls below are not awaited.
        await service.LastViewedCars();
        foreach (var id in new[] { 1, 2, 3, 4, 2 })
        {
            service.AddCar(Auto(id));
        }
        // Newest first, at most three: the second 2 moves to the front instead of being added
        // again, and 1 falls off the end.
        Assert.Equal([2, 4, 3], (await service.LastViewedCars()).Select(f => f.Id));
    }

    [Fact]
    public async Task ParkingSpots_ParkenBisVierEntfernenUndBehalten()
    {
        var service = new ParkingSpotService(new StorageService(), new KeinAbruf());
        await service.ParkedCars();

        // The first add parks the car; a second add of the same id reports it as already parked.
        Assert.Equal(AddCarResponse.CarParked, service.AddCar(Auto(1)));
        Assert.Equal(AddCarResponse.CarAlreadyParked, service.AddCar(Auto(1)));
        service.AddCar(Auto(2));
        service.AddCar(Auto(3));
        Assert.Equal(AddCarResponse.CarParked, service.AddCar(Auto(4)));
        Assert.Equal(AddCarResponse.NoParkingSpacesLeft, service.AddCar(Auto(5)));
        // The id overload also refuses when the spots are full. It returns without fetching, since
        // KeinAbruf would throw.
        Assert.Equal(AddCarResponse.NoParkingSpacesLeft, await service.AddCar(5));

        Assert.True(service.RemoveCar(2));
        // Removing returns true only when the car was parked.
        Assert.False(service.RemoveCar(2));
        Assert.False(service.IsCarParked(2));

        Neustart();
        var nachNeustart = new ParkingSpotService(new StorageService(), new KeinAbruf());
        // The remaining cars survive the restart in their parking order.
        Assert.Equal([1, 3, 4], (await nachNeustart.ParkedCars()).Select(f => f.Id));
        Assert.True(nachNeustart.IsCarParked(3));
    }

    /// <summary>The tested paths work on stored cars only; any fetch would need the backend.</summary>
    private sealed class KeinAbruf : IFahrzeugService
    {
        /// <summary>
        /// Every fetch throws, so a path that fetches fails the test instead of reaching for the
        /// backend.
        /// </summary>
        public Task<FahrzeugModel?> FetchFahrzeugBaseData(int id, bool full = true) => throw Abruf();
        public Task<FahrzeugModel?> FetchMissingData(FahrzeugModel fahrzeug) => throw Abruf();
        public Task<FahrzeugModel?> FetchMissingBaseData(FahrzeugModel fahrzeug) => throw Abruf();
        public Task<FahrzeugModel?> FetchRemainingData(FahrzeugModel fahrzeug) => throw Abruf();
        private static InvalidOperationException Abruf() => new("The path under test must not fetch a vehicle.");
    }
}
