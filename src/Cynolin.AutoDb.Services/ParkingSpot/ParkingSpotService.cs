/*
 * Keeps a list of at most four parked vehicles in memory and writes the whole list to storage as
 * JSON after every add and remove. The list is loaded lazily on the first ParkedCars call.
 * IsCarParked, AddCar and RemoveCar read the in-memory list directly, so they see an empty list
 * until ParkedCars has run once. If the stored JSON cannot be read as full models, the ids are
 * read with the basic model and each vehicle is fetched again.
 */
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Cynolin.AutoDb.Models.App.ParkingSpot.Enums;
using Cynolin.AutoDb.Services.Comparison;
using Cynolin.AutoDb.Services.Fahrzeug;
using Cynolin.AutoDb.Services.Storage;
using Newtonsoft.Json;
using BasicFahrzeugModel = Cynolin.AutoDb.Models.App.Fahrzeug.Basic.FahrzeugModel;

namespace Cynolin.AutoDb.Services.ParkingSpot
{
    public class ParkingSpotService : IParkingSpotService
    {
        private readonly IStorageService _storageService;
        private readonly IFahrzeugService _fahrzeugService;

        /// <summary>
        /// Checked before every add; the fallback reload goes through AddCar and so keeps this
        /// limit too.
        /// </summary>
        private const int MAXCARCOUNT = 4;

        private bool _isInitialized;
        private List<FahrzeugModel> _parkedCars = [];

        public ParkingSpotService(IStorageService storageService, IFahrzeugService fahrzeugService)
        {
            _storageService = storageService;
            _fahrzeugService = fahrzeugService;

            _parkedCars ??= [];
        }

        /// <summary>
        /// Returns the service's own list, not a copy, so changes by the caller change the parked
        /// state without being stored. With fetchMissingData, vehicles not yet FullyLoaded are
        /// completed one after another, and the whole list is then stored once, even if nothing was
        /// fetched.
        /// </summary>
        public async Task<List<FahrzeugModel>> ParkedCars(bool fetchMissingData = false)
        {
            if (!_isInitialized)
            {
                try
                {
                    _parkedCars = _storageService.RetrieveJsonItem<List<FahrzeugModel>>(
                        StorageConstants.ParkingSpots
                    );
                }
                catch (JsonReaderException)
                {
                    // Deserialize with basic model and fetch all entries again...
                    await DeserializeBasicModelFromStorageAndTryToRetrieveCars();
                }
                // In case the underlying data model has changed or data wasn't saved to storage at all
                _parkedCars ??= [];

                // Set after any load outcome, including the empty fallback, so storage is read
                // only once per instance.
                _isInitialized = true;
            }

            if (fetchMissingData)
            {
                foreach (FahrzeugModel model in _parkedCars)
                {
                    if (!model.FullyLoaded)
                    {
                        await _fahrzeugService.FetchMissingData(model);
                    }
                }

                _storageService.StoreJsonItem(StorageConstants.ParkingSpots, _parkedCars);
            }

            return _parkedCars;
        }

        public bool IsCarParked(int kfzId)
        {
            return _parkedCars.Any(x => x.Id == kfzId);
        }

        /// <summary>
        /// The capacity check comes first, so a full list reports NoParkingSpacesLeft even for a
        /// vehicle already parked; duplicates are detected by Id.
        /// </summary>
        public AddCarResponse AddCar(FahrzeugModel fahrzeug)
        {
            if (!ParkingSpacesAvailable())
            {
                return AddCarResponse.NoParkingSpacesLeft;
            }

            if (_parkedCars.Any(p => p.Id == fahrzeug.Id))
            {
                return AddCarResponse.CarAlreadyParked;
            }

            AddCarInternal(fahrzeug);

            return AddCarResponse.CarParked;
        }

        /// <summary>
        /// Both checks run before the fetch, so no fetch happens when the list is full or the id is
        /// already parked; full is passed through to FetchFahrzeugBaseData.
        /// </summary>
        public async Task<AddCarResponse> AddCar(int kfzId, bool full = false)
        {
            // Check if parking spaces are available
            if (!ParkingSpacesAvailable())
            {
                return AddCarResponse.NoParkingSpacesLeft;
            }

            // Already parked
            if (_parkedCars.Any(p => p.Id == kfzId))
            {
                return AddCarResponse.CarAlreadyParked;
            }

            // Load car from apil and add asynchronously
            FahrzeugModel? fahrzeug = await _fahrzeugService.FetchFahrzeugBaseData(kfzId, full);
            if (fahrzeug == null)
            {
                return AddCarResponse.Error;
            }

            AddCarInternal(fahrzeug);

            return AddCarResponse.CarParked;
        }

        /// <summary>
        /// Membership is tested with List.Contains, that is, the model's equality, while the
        /// overload below matches by Id.
        /// </summary>
        public bool RemoveCar(FahrzeugModel fahrzeug)
        {
            if (!_parkedCars.Contains(fahrzeug))
            {
                return false;
            }

            RemoveCarInternal(fahrzeug);

            return true;
        }

        public bool RemoveCar(int kfzId)
        {
            FahrzeugModel? fahrzeug = _parkedCars.FirstOrDefault(x => x.Id == kfzId);
            if (fahrzeug == null)
            {
                return false;
            }

            RemoveCarInternal(fahrzeug);

            return true;
        }

        private bool ParkingSpacesAvailable()
        {
            if (_parkedCars.Count >= MAXCARCOUNT)
            {
                return false;
            }
            return true;
        }

        private void AddCarInternal(FahrzeugModel fahrzeug)
        {
            _parkedCars.Add(fahrzeug);

            _storageService.StoreJsonItem(StorageConstants.ParkingSpots, _parkedCars);
        }

        private void RemoveCarInternal(FahrzeugModel fahrzeug)
        {
            _parkedCars.Remove(fahrzeug);

            _storageService.StoreJsonItem(StorageConstants.ParkingSpots, _parkedCars);
        }

        /// <summary>
        /// Clears the list first so that it is rebuilt only from vehicles fetched again. Only the
        /// stored ids are used; vehicles whose fetch returns null are dropped. Each successful add
        /// stores the list again. If even the basic read fails, the empty list is written over the
        /// stored data.
        /// </summary>
        private async Task DeserializeBasicModelFromStorageAndTryToRetrieveCars()
        {
            _parkedCars = [];
            try
            {
                List<BasicFahrzeugModel> carsBasic = _storageService.RetrieveJsonItem<List<BasicFahrzeugModel>>(
                    StorageConstants.ParkingSpots
                );
                foreach (BasicFahrzeugModel carBasic in carsBasic)
                {
                    FahrzeugModel? fahrzeug = await _fahrzeugService.FetchFahrzeugBaseData(carBasic.Id, false);
                    if (fahrzeug != null)
                    {
                        // The result is ignored, so stored entries beyond four or with repeated
                        // ids are discarded here.
                        AddCar(fahrzeug);
                    }
                }
            }
            catch (JsonReaderException)
            {
                // NOTE: If this part throws an Exception as well, we will end up with a crash...
                // => Repair/Overwrite Storage with an empty list...
                _storageService.StoreJsonItem(StorageConstants.ParkingSpots, _parkedCars);
            }
        }
    }
}
