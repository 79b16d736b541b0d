/*
 * Represents one vehicle search result row: it holds the vehicle, its image URL, whether it is
 * parked and whether a separator line follows it. It exposes commands to open the details, park
 * the vehicle and remove it from parking. The parked state is read from the parking-spot service
 * once at construction and then updated from the outcome of each park or remove action.
 * Navigation, the spinner and the offline state are delegated to the owning results page view
 * model. Static helpers convert between vehicle lists and entry lists, and reset separator flags
 * so that only the last row hides its line.
 */
using Cynolin.AutoDb.Models.Apil.BaseData.Suche;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cynolin.AutoDb.Models.App.ParkingSpot.Enums;
using Cynolin.AutoDb.Services.Comparison;
using Cynolin.AutoDb.Services.Ui;
using Microsoft.Maui.Controls;
using Cynolin.AutoDb.Services.Base;
using Cynolin.AutoDb.Constants;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchResultPage
{
    public class FahrzeugeEntryViewModel : Base.BaseViewModel
    {
        private readonly IParkingSpotService _parkingSpotService;
        /// <summary>
        /// ListToViewModelCollection passes the same page view model to every entry it builds, so
        /// all rows share the spinner and navigation of one page.
        /// </summary>
        private readonly VehicleSearchResultPageViewModel _resultPageViewModel;
        private readonly IAlertService _alertService;
        
        private Cynolin.AutoDb.Models.Apil.BaseData.Suche.Fahrzeuge _fahrzeug;
        private string _imageUrl;
        private bool _isParked;
        private bool _showSeparator = true;

        public FahrzeugeEntryViewModel(Fahrzeuge fahrzeug, string imageUrl, VehicleSearchResultPageViewModel resultPageViewModel, IParkingSpotService parkingSpotService, IAlertService alertService)
        {
            _fahrzeug = fahrzeug;
            _imageUrl = imageUrl;
            _resultPageViewModel = resultPageViewModel;
            _parkingSpotService = parkingSpotService;
            _alertService = alertService;
            // The parked state is queried only here, so a change made through the service
            // elsewhere shows up only when IsParked is set again.
            _isParked = _parkingSpotService.IsCarParked(_fahrzeug.Id);

            GoToCarDetailsCommand = new Command(async () => await GoToCarDetails());
            ParkCarCommand = new Command(async () => await ParkCar());
            RemoveCarCommand = new Command(RemoveCar);
        }

        public Cynolin.AutoDb.Models.Apil.BaseData.Suche.Fahrzeuge Fahrzeug
        {
            get => _fahrzeug;
            set
            {
                _fahrzeug = value;
                OnPropertyChanged(nameof(Fahrzeug));
            }
        }

        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                OnPropertyChanged(nameof(ImageUrl));
            }
        }

        public bool IsParked
        {
            get => _isParked;
            set
            {
                // The setter raises change events even when the value is unchanged.
                _isParked = value;
                OnPropertyChanged(nameof(IsParked));
                // IsNotParked is computed from the same field, so it must be announced here as
                // well, or views bound to it would keep the old value.
                OnPropertyChanged(nameof(IsNotParked));
            }
        }

        public bool IsNotParked => !_isParked;

        public bool ShowSeparator
        {
            get => _showSeparator;
            set
            {
                _showSeparator = value;
                OnPropertyChanged(nameof(ShowSeparator));
            }
        }

        public ICommand GoToCarDetailsCommand { get; private set; }
        public ICommand ParkCarCommand { get; private set; }

        public ICommand RemoveCarCommand { get; private set; }

        private async Task GoToCarDetails()
        {
            await _resultPageViewModel.GoToCarDetails(_fahrzeug);
        }

        private async Task ParkCar()
        {
            // The page spinner doubles as a busy flag, so a second tap while a park request is
            // running returns without sending another request.
            if (_resultPageViewModel.SpinnerVisible)
            {
                return;
            }

            try
            {
                _resultPageViewModel.ShowSpinner(true);

                AddCarResponse response = await _parkingSpotService.AddCar(_fahrzeug.Id, false);
                
                // The spinner is hidden before any alert is shown, so no dialog appears on top of
                // it.
                _resultPageViewModel.ShowSpinner(false);
                
                // Both CarParked and CarAlreadyParked leave the row parked, NoParkingSpacesLeft
                // leaves it unparked and offers the comparison, and any other response counts as
                // not parked.
                switch (response)
                {
                    case AddCarResponse.CarParked:
                        IsParked = true;
                        break;
                    case AddCarResponse.CarAlreadyParked:
                        _alertService.ShowAlert(AlertConstants.TitleHint, AlertConstants.TextErrorAlreadyParked, "OK");
                        IsParked = true;
                        break;
                    case AddCarResponse.NoParkingSpacesLeft:
                        // The callback passes its bool to ShowComparison, which navigates only
                        // when that value is true.
                        _alertService.ShowConfirmation(AlertConstants.TitleMaximum, AlertConstants.TextMaximum, async (show) => await ShowComparison(show), AlertConstants.ButtonToComparison, AlertConstants.ButtonAccept);
                        IsParked = false;
                        break;
                    default:
                        IsParked = false;
                        break;
                }
            }
            catch (InternetException)
            {
                // After a connection failure the spinner is hidden and the page switches to its
                // offline state, while IsParked keeps its previous value.
                _resultPageViewModel.ShowSpinner(false);
                _resultPageViewModel.ShowOffline(true);
            }
        }

        private async Task ShowComparison(bool show)
        {
            if (show)
            {
                await _resultPageViewModel.ShowComparison();
            }
        }
        
        private void RemoveCar()
        {
            _parkingSpotService.RemoveCar(_fahrzeug.Id);
            // The row is marked unparked right after the service call, without checking any
            // result.
            IsParked = false;
        }

        /// <summary>
        /// A null collection gives an empty list, and entries without a vehicle are skipped, so
        /// three entries with one null vehicle give two vehicles.
        /// </summary>
        public static List<Fahrzeuge> ViewModelCollectionToList(ObservableCollection<FahrzeugeEntryViewModel> collection)
        {
            List<Fahrzeuge> list = new List<Fahrzeuge>();
            if (collection != null)
            {
                foreach (var c in collection.Where(c => c.Fahrzeug != null))
                {
                    list.Add(c.Fahrzeug);
                }
            }

            return list;
        }
        
        /// <summary>
        /// A null list gives an empty result, and every entry gets the same image URL and
        /// dependencies; each vehicle must be non-null, because the constructor reads its Id.
        /// </summary>
        public static List<FahrzeugeEntryViewModel> ListToViewModelCollection(List<Fahrzeuge> list, string imageUrl, VehicleSearchResultPageViewModel resultPageViewModel, IParkingSpotService parkingSpotService, IAlertService alertService)
        {
            List<FahrzeugeEntryViewModel> viewModelCollection = new List<FahrzeugeEntryViewModel>();
            if (list != null)
            {
                foreach (var fahrzeug in list)
                {
                    viewModelCollection.Add(new FahrzeugeEntryViewModel(fahrzeug, imageUrl, resultPageViewModel, parkingSpotService, alertService));
                }
            }

            return viewModelCollection;
        }

        public static void MarkSeparatorAfterSort(ObservableCollection<FahrzeugeEntryViewModel> list)
        {
            // Every flag is reset first, so a row that was last before the sort shows its
            // separator again; for three rows the flags end as true, true, false.
            list.ToList().ForEach(a => a.ShowSeparator = true);
            
            // An empty collection keeps no row to clear, so the call does nothing.
            if (list.Any())
            {
                list.Last().ShowSeparator = false;
            }
        }
    }
}
