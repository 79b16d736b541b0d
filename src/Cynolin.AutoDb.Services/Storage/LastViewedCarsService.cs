/*
 * Keeps a newest-first list of at most three viewed vehicles in memory. The list is loaded from
 * storage on the first LastViewedCars call and written back after every AddCar. If the stored JSON
 * can't be read as the full model list, the basic model is read instead, and each vehicle's base
 * data is fetched again by Id and re-added.
 */
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Cynolin.AutoDb.Services.Fahrzeug;
using Newtonsoft.Json;

namespace Cynolin.AutoDb.Services.Storage;

public class LastViewedCarsService : ILastViewedCarsService
{
	private const int _maxCars = 3;
    private readonly IStorageService _storageService;
    private readonly IFahrzeugService _fahrzeugService;
	private bool _isInitialized = false;

    private List<FahrzeugModel> _lastViewed = new List<FahrzeugModel>();

    public LastViewedCarsService(IStorageService storageService, IFahrzeugService fahrzeugService)
	{
		_storageService = storageService;
		_fahrzeugService = fahrzeugService;
	}
	public async Task<List<FahrzeugModel>> LastViewedCars()
	{
		if (!_isInitialized)
		{
            try
            {
	            // Only a JsonReaderException switches to the fallback; other exceptions propagate
	            // to the caller.
	            _lastViewed = _storageService.RetrieveJsonItem<List<FahrzeugModel>>(StorageConstants.LastSearchedVehicles);
            }
            catch (JsonReaderException)
            {
                await DeserializeBasicModelFromStorageAndTryToRetrieveCars();
            }
			

			// The storage returns default, here null, when the key is absent, and the fallback may
			// also leave null.
			if (_lastViewed == null)
			{
				_lastViewed = new List<FahrzeugModel>();
            }
			
            _isInitialized = true;
        }

        return _lastViewed;
    }

    public void AddCar(FahrzeugModel fahrzeug)
    {
        // Dropping any entry with the same Id keeps ids unique and moves a revisited car to the
        // front.
        _lastViewed.RemoveAll(x => x.Id == fahrzeug.Id);
        _lastViewed.Insert(0, fahrzeug);
        Trim();
		_storageService.StoreJsonItem(StorageConstants.LastSearchedVehicles, _lastViewed);
    }

    private void Trim()
    {
        if (_lastViewed.Count > _maxCars)
		{
			// Example: after inserting a fourth car, RemoveRange(3, 1) drops the entry at index 3,
			// the oldest.
			_lastViewed.RemoveRange(_maxCars, _lastViewed.Count - _maxCars);
		}
    }

    private async Task DeserializeBasicModelFromStorageAndTryToRetrieveCars()
    {
        _lastViewed = new List<FahrzeugModel>();

        try
        {
            var cars = _storageService.RetrieveJsonItem<List<Models.App.Fahrzeug.Basic.FahrzeugModel>>(
                StorageConstants.LastSearchedVehicles);
            // Oldest first, because AddCar puts each car at the front of the newest-first list.
            foreach (var basicCar in Enumerable.Reverse(cars))
            {
                // Each AddCar in this loop also stores the list, so storage is rewritten in the
                // full-model format.
                var newCar = await _fahrzeugService.FetchFahrzeugBaseData(basicCar.Id);
                if (newCar != null)
                {
                    AddCar(newCar);
                }
            }
        }
        catch (JsonReaderException)
        {
            // If the basic format fails too, the current, still empty list overwrites the
            // unreadable value.
            _storageService.StoreJsonItem(StorageConstants.LastSearchedVehicles, _lastViewed);
        }
    }
}
