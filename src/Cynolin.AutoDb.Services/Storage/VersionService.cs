/*
 * Compares the configured app version with a record kept in storage under one key, and tracks
 * whether the app has run before. Every call reads the record fresh. Each setter reads, changes
 * and rewrites the whole record, so the other field is kept.
 */
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Models.App.Storage;
using Cynolin.AutoDb.Models.Configuration;
using Microsoft.Extensions.Options;

namespace Cynolin.AutoDb.Services.Storage;

public class VersionService : IVersionService
{
    private readonly IStorageService _storageService;
    private readonly GeneralSettings _generalSettings;

    public VersionService(IStorageService storageService, IOptions<GeneralSettings> generalSettings)
    {
        _storageService = storageService;
        _generalSettings = generalSettings.Value;
    }

    public float GetCurrentVersion()
    {
        return _generalSettings.Version;
    }

    public void SetCurrentVersionToStorage()
    {
        var store = GetStore();
        store.Version = _generalSettings.Version;
        _storageService.StoreJsonItem(StorageConstants.Version, store);
    }

    public bool HasVersionChanged()
    {
        // Exact float comparison; without a stored record, the default Version of a new
        // VersionStorage is compared.
        return GetStore().Version != _generalSettings.Version;
    }

    public bool IsFirstRun()
    {
        return !GetStore().HasRun;
    }

    public void DisableFirstRun()
    {
        var store = GetStore();
        store.HasRun = true;
        _storageService.StoreJsonItem(StorageConstants.Version, store);
    }
    

    private VersionStorage GetStore()
    {
        var store = _storageService.RetrieveJsonItem<VersionStorage>(StorageConstants.Version);
        // A missing key gives null, so a fresh default record stands in and nothing is stored
        // until a setter runs.
        return store ?? new VersionStorage();
    }
}
