/*
 * Drives a side-by-side comparison of parked cars. It fetches them from the parking spot service,
 * alternates column colours, wraps each car in a ParkedCarViewModel, builds grouped comparison
 * data and sizes the columns to the display. FetchParkedCars is the entry point: it raises the
 * spinner, and each path through FetchCarsAsync (no cars, success via SetContentSizes, or offline)
 * lowers it again. A display change makes the shown page replace itself with a new comparison
 * page. ParkedCarViewModel commands call back into the parent to show or delete a car, and a
 * deletion triggers a full refetch.
 */
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Input;

using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.App.Pages.ComparisonPage;
using Cynolin.AutoDb.Models.App.Comparison;
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Cynolin.AutoDb.Services.Base;
using Cynolin.AutoDb.Services.Comparison;
using Cynolin.AutoDb.Services.Ui;

using CommunityToolkit.Maui.Core.Extensions;
using Cynolin.AutoDb.Constants;

namespace Cynolin.AutoDb.App.ViewModels.ComparisonPage
{
    public class ComparisonPageViewModel : BaseViewModel
    {
        private const string _TEMPLATE_HEADLINE = " Autos im Vergleich";
        private const string _TEMPLATE_HEADLINE_1CAR = " Auto im Vergleich";
        /// <summary>
        /// Column width used when the cars don't fill the available width. With more cars, columns
        /// keep this width and the collection grows wider than the available width instead.
        /// </summary>
        private const double _DEFAULT_COLUMN_WIDTH = 188;
        /// <summary>
        /// Padding, average letter width and line height feed the text-fitting estimate in
        /// SetContentSizeForTechnischeDaten.
        /// </summary>
        private const double _CELL_PADDING = 32;
        private const double _AVG_LETTER_WIDTH = 12;
        private const double _LINE_HEIGHT = 16;

        private readonly IAlertService _alertService;
        private readonly IParkingSpotService _parkingSpotService;
        private readonly IDisplayService _displayService;
        private readonly IComparisonTableService _comparisonTableService;

        private ObservableCollection<ParkedCarViewModel>? _parkedCars;
        private double _collectionWidth;
        private string? _columnDefinitions;
        private ObservableCollection<ComparisonDataGroup>? _technicalDataGroups;

        /// <summary>
        /// The headline reads zero cars until the first fetch replaces it.
        /// </summary>
        private string _headline = "0" + _TEMPLATE_HEADLINE;
        private bool _placeHolderParkedCarsVisible = true;
        private double _columnWidth = _DEFAULT_COLUMN_WIDTH;


        public ComparisonPageViewModel(
            IAlertService alertService,
            IParkingSpotService parkingSpotService,
            IDisplayService displayService,
            IComparisonTableService comparisonTableService)
        {
            _alertService = alertService;
            _parkingSpotService = parkingSpotService;
            _displayService = displayService;
            _comparisonTableService = comparisonTableService;
            BackToMainCommand = new Command(async () => await BackToMain());
            VehicleSearchCommand = new Command(async () => await VehicleSearch());

            // Subscribes to display changes such as rotation; the handler itself ignores instances
            // that are not the ones shown.
            DeviceDisplay.Current.MainDisplayInfoChanged += Current_MainDisplayInfoChanged;
        }

        private void Current_MainDisplayInfoChanged(object? sender, DisplayInfoChangedEventArgs e)
        {
            // Only the top page of the navigation stack counts, so a comparison page lower in the
            // stack is not rebuilt; and only the view model it shows rebuilds it, not one left
            // behind by an earlier page.
            var topPage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
            if (topPage != null && topPage.GetType() == typeof(Pages.ComparisonPage.ComparisonPage)
                && topPage.BindingContext == this)
            {
                // The handler is synchronous, so the navigation task is discarded. Navigating to
                // the route and then removing the current page replaces it with a new comparison
                // page instead of stacking a second one.
                _ = NavigateToAndRemove("ComparisonPage", topPage);
            }
        }

        public ObservableCollection<ParkedCarViewModel>? ParkedCars
        {
            get { return _parkedCars; }
            set
            {
                _parkedCars = value;
                OnPropertyChanged(nameof(ParkedCars));
            }
        }
        public string Headline
        {
            get { return _headline; }
            set
            {
                _headline = value;
                OnPropertyChanged(nameof(Headline));
            }
        }
        public bool PlaceholderParkedCarsVisible
        {
            get { return _placeHolderParkedCarsVisible; }
            set
            {
                _placeHolderParkedCarsVisible = value;
                OnPropertyChanged(nameof(PlaceholderParkedCarsVisible));
            }
        }
        public double CollectionWidth
        {
            get { return _collectionWidth; }
            set
            {
                _collectionWidth = value;
                OnPropertyChanged(nameof(CollectionWidth));
            }
        }
        public double ColumnWidth
        {
            get { return _columnWidth; }
            set
            {
                _columnWidth = value;
                OnPropertyChanged(nameof(ColumnWidth));
            }
        }
        public string? ColumnDefinitions
        {
            get { return _columnDefinitions; }
            set
            {
                _columnDefinitions = value;
                OnPropertyChanged(nameof(ColumnDefinitions));
            }
        }
        public ObservableCollection<ComparisonDataGroup>? TechnicalDataGroups
        {
            get { return _technicalDataGroups; }
            set
            {
                _technicalDataGroups = value;
                OnPropertyChanged(nameof(TechnicalDataGroups));
            }
        }

        public ICommand BackToMainCommand { get; private set; }
        public ICommand VehicleSearchCommand { get; private set; }

        /// <summary>
        /// Resets the visible state before loading: offline view off, placeholder hidden, spinner
        /// on. FetchCarsAsync then decides what is shown.
        /// </summary>
        public async Task FetchParkedCars()
        {
            ShowSpinner(true);
            ShowOffline(false);
            PlaceholderParkedCarsVisible = false;

            await FetchCarsAsync();
        }
        private async Task FetchCarsAsync()
        {
            try
            {
                var carsList = await _parkingSpotService.ParkedCars(true);

                // Colours are assigned on the models before they are wrapped and handed to the
                // table mapping, so each model already carries its column colour.
                SetColorsForColumns(carsList);
                ParkedCars = ParkedCarViewModel.ListToViewModelCollection(carsList, this);

                // For example, one car gives "1 Auto im Vergleich", while zero or three cars give
                // "0 Autos im Vergleich" and "3 Autos im Vergleich".
                if (ParkedCars.Count == 1)
                {
                    Headline = ParkedCars.Count + _TEMPLATE_HEADLINE_1CAR;
                }
                else
                {
                    Headline = ParkedCars.Count + _TEMPLATE_HEADLINE;
                }

                // With no cars, the table stays hidden and the placeholder shows. Returning here
                // also keeps the width code from dividing by a zero count.
                if (ParkedCars.Count == 0)
                {
                    ContentVisible = false;
                    PlaceholderParkedCarsVisible = true;
                    ShowSpinner(false);
                    return;
                }

                ContentVisible = true;
                PlaceholderParkedCarsVisible = false;

                var technicalDataGroups = _comparisonTableService.MapFahrzeugModelToComparisonData(carsList);
                // The backing field is set without a notification.
                // SetContentSizeForTechnischeDaten raises TechnicalDataGroups once the sizes are
                // applied, so the view binds to data that is already sized.
                _technicalDataGroups = technicalDataGroups.ToObservableCollection();

                SetContentSizes();
            }
            catch (InternetException)
            {
                // When offline, the view switches to the offline state and clears the spinner that
                // FetchParkedCars raised.
                ShowOffline(true);
                ShowSpinner(false);
            }
        }

        public async Task ShowCar(FahrzeugModel fahrzeug)
        {
            // The car is passed as the navigation parameter under its type name, "FahrzeugModel",
            // as the key.
            var param = new Dictionary<string, object>
            {
                { typeof(FahrzeugModel).Name, fahrzeug },
            };
            await NavigateTo("VehicleDetailPage", param);
        }
        public async Task DeleteParked(FahrzeugModel fahrzeug)
        {
            var confirmed = await _alertService.ShowConfirmationAsync(AlertConstants.TitleDelete, AlertConstants.TextDeleteParked, "Ja", "Nein");
            if (confirmed)
            {
                // After removal the whole list is fetched again, so the headline, colours, widths
                // and table are all recomputed for the remaining cars.
                _parkingSpotService.RemoveCar(fahrzeug);
                await FetchParkedCars();
            }
        }

        private void SetColorsForColumns(List<FahrzeugModel> parkedCars)
        {
            Application.Current.Resources.TryGetValue("Gray40", out object gray40);
            Application.Current.Resources.TryGetValue("White", out object white);
            Application.Current.Resources.TryGetValue("Gray950", out object gray950);
            Application.Current.Resources.TryGetValue("Black", out object black);

            Color evenColumnColor, oddColumnColor;
            // The Light theme uses Gray40 and White; any other theme uses Gray950 and Black.
            if (Application.Current.RequestedTheme == AppTheme.Light)
            {
                evenColumnColor = gray40 as Color;
                oddColumnColor = white as Color;
            }
            else
            {
                evenColumnColor = gray950 as Color;
                oddColumnColor = black as Color;
            }

            var counter = 0;
            foreach (var item in parkedCars)
            {
                // Columns alternate by position: indexes 0, 2 and 4 get the even colour, and 1 and
                // 3 get the odd one. Default and current colour start out equal.
                if (counter % 2 == 0)
                {
                    item.ColorSettings = new ComparisonColorSettings()
                    {
                        DefaultColor = evenColumnColor,
                        CurrentColor = evenColumnColor,
                    };
                    
                }
                else
                {
                    item.ColorSettings = new ComparisonColorSettings()
                    {
                        DefaultColor = oddColumnColor,
                        CurrentColor = oddColumnColor
                    };
                }

                counter++;
            }
        }

        private void SetContentSizes()
        {
            // The spinner is raised again here and lowered at the end, which is what clears it on
            // the successful fetch path.
            ShowSpinner(true);

            SetColumnAndCollectionWidths();
            SetContentSizeForTechnischeDaten();

            ShowSpinner(false);
        }
        private void SetColumnAndCollectionWidths()
        {
            // Example: with a width of 500 and 2 cars, the cars need 376, which is less than 500,
            // so the columns stretch to 250 each. With 3 cars they need 564, which exceeds 500, so
            // the columns stay at 188 and the collection is 564 wide.
            var width = _displayService.CalculateRestWidthDependingOnOrientation(DeviceDisplay.Current.MainDisplayInfo, 0d, 100d);
            var defaultColumnWidth = ParkedCars.Count * _DEFAULT_COLUMN_WIDTH;
            if (defaultColumnWidth < width)
            {
                CollectionWidth = width;
                ColumnWidth = width / ParkedCars.Count;
            }
            else
            {
                CollectionWidth = defaultColumnWidth;
                ColumnWidth = _DEFAULT_COLUMN_WIDTH;
            }

            var builder = new StringBuilder();
            // Adds one entry per car, each the floored column width; the ColumnWidth setter above
            // has already updated _columnWidth. Two columns of 250 give "250,250" once the
            // trailing comma is cut.
            foreach (var viewmodel in ParkedCars)
            {
                builder.Append($"{Math.Floor(_columnWidth)},");
            }
            _columnDefinitions = builder.ToString();
            if (_columnDefinitions.EndsWith(','))
            {
                _columnDefinitions = _columnDefinitions[0..^1];
            }
            
            // The field was built directly, so the notification is raised only once the final
            // string is ready.
            OnPropertyChanged(nameof(ColumnDefinitions));
        }
        private void SetContentSizeForTechnischeDaten()
        {
            // Estimates characters per line after padding, rounded to the nearest integer: (188 −
            // 32) / 12 = 13, and for a width of 250 it is 218 / 12 ≈ 18.17, which gives 18.
            var lettersPerLine = Convert.ToInt32((_columnWidth - _CELL_PADDING) / _AVG_LETTER_WIDTH);

            _comparisonTableService.SetContentSizesForTechnicalData(
                _technicalDataGroups,
                _columnWidth,
                _LINE_HEIGHT,
                lettersPerLine
            );

            OnPropertyChanged(nameof(TechnicalDataGroups));
        }

        private async Task VehicleSearch()
        {
            await NavigateTo("VehicleSearchPage");
        }
    }

    /// <summary>
    /// Wraps one parked car for binding and keeps the parent comparison view model, so its commands
    /// can hand showing and deleting to the parent.
    /// </summary>
    public class ParkedCarViewModel : BaseViewModel
    {
        private readonly ComparisonPageViewModel _comparisonPageViewModel;

        private FahrzeugModel _fahrzeug;
        private bool _differencesSelected;

        public ParkedCarViewModel(ComparisonPageViewModel comparisonPageViewModel, FahrzeugModel fahrzeug)
        {
            _comparisonPageViewModel = comparisonPageViewModel;
            _fahrzeug = fahrzeug;

            ShowParkedCommand = new Command(ShowParked);
            DeleteParkedCommand = new Command(DeleteParked);
        }

        public FahrzeugModel Fahrzeug
        {
            get { return _fahrzeug; }
            set
            {
                _fahrzeug = value;
                OnPropertyChanged(nameof(Fahrzeug));
            }
        }
        public bool DifferencesSelected
        {
            get { return _differencesSelected; }
            set
            {
                _differencesSelected = value;
                OnPropertyChanged(nameof(DifferencesSelected));
            }
        }

        public ICommand ShowParkedCommand { get; private set; }
        public ICommand DeleteParkedCommand { get; private set; }

        /// <summary>
        /// Receives the car as the command parameter; a parameter that is not a FahrzeugModel
        /// becomes null through the as cast. The returned task is not awaited.
        /// </summary>
        private void ShowParked(object fahrzeug)
        {
            _comparisonPageViewModel.ShowCar(fahrzeug as FahrzeugModel);
        }
        private void DeleteParked()
        {
            // Deletes the wrapped car rather than a command parameter; confirmation and refetch
            // happen in the parent.
            _comparisonPageViewModel.DeleteParked(_fahrzeug);
        }

        /// <summary>
        /// A null collection yields an empty list, and wrappers whose car is null are skipped.
        /// </summary>
        public static List<FahrzeugModel> ViewModelCollectionToList(ObservableCollection<ParkedCarViewModel> collection)
        {
            var list = new List<FahrzeugModel>();
            if (collection != null)
            {
                foreach (var item in collection.Where(c => c.Fahrzeug != null))
                {
                    list.Add(item.Fahrzeug);
                }
            }
            return list;
        }
        /// <summary>
        /// A null list yields an empty collection. The order follows the list, so it matches the
        /// colour alternation set earlier.
        /// </summary>
        public static ObservableCollection<ParkedCarViewModel> ListToViewModelCollection(List<FahrzeugModel> list, ComparisonPageViewModel comparisonPageViewModel)
        {
            var collection = new ObservableCollection<ParkedCarViewModel>();
            if (list != null)
            {
                foreach(var item in list)
                {
                    collection.Add(new ParkedCarViewModel(comparisonPageViewModel, item));
                }
            }
            return collection;
        }
    }
}
