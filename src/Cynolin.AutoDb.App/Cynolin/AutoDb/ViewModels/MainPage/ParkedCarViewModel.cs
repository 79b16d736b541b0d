/*
 * Wraps one parked vehicle as a row of the main page's parked list, with a separator flag and two
 * commands. The commands forward the vehicle given as command parameter to the owning
 * MainPageViewModel, either to show it or to delete it. The static helpers convert between
 * FahrzeugModel lists and collections of these rows, in the same way as LastViewedCarViewModel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Models.App.Fahrzeug;

namespace Cynolin.AutoDb.ViewModels.MainPage;

public class ParkedCarViewModel : BaseViewModel
{
    private readonly MainPageViewModel _mainPageViewModel;
    private FahrzeugModel _fahrzeug;
    private bool _showSeparator = true;

    public ParkedCarViewModel(
        MainPageViewModel mainPageViewModel,
        FahrzeugModel fahrzeug)
    {
        _mainPageViewModel = mainPageViewModel;
        _fahrzeug = fahrzeug;

        // Both commands take their vehicle from the bound command parameter rather than the
        // wrapped field. A parameter that is not a FahrzeugModel arrives as null.
        ShowParkedCommand = new Command(ShowParked);
        DeleteParkedCommand = new Command(DeleteParked);
    }

    public FahrzeugModel Fahrzeug
    {
        get => _fahrzeug;
        set
        {
            _fahrzeug = value;
            OnPropertyChanged(nameof(Fahrzeug));
        }
    }

    public bool ShowSeparator
    {
        get => _showSeparator;
        set
        {
            _showSeparator = value;
            OnPropertyChanged(nameof(ShowSeparator));
        }
    }

    public ICommand ShowParkedCommand { get; private set; }
    public ICommand DeleteParkedCommand { get; private set; }

    private void ShowParked(object fahrzeug)
    {
        _mainPageViewModel.ShowCar(fahrzeug as FahrzeugModel);
    }

    /// <summary>
    /// MainPageViewModel.DeleteParked asks for confirmation and then replaces the whole ParkedCars
    /// collection, so this row is no longer part of it afterwards.
    /// </summary>
    private void DeleteParked(object fahrzeug)
    {
        _mainPageViewModel.DeleteParked(fahrzeug as FahrzeugModel);
    }

    /// <summary>
    /// A null collection gives an empty list, and rows with a null Fahrzeug are skipped.
    /// </summary>
    public static List<FahrzeugModel> ViewModelCollectionToList(
        ObservableCollection<ParkedCarViewModel> collection)
    {
        var result = new List<FahrzeugModel>();
        if (collection != null)
        {
            foreach (var item in collection.Where(c => c.Fahrzeug != null))
            {
                result.Add(item.Fahrzeug);
            }
        }

        return result;
    }

    /// <summary>
    /// A null list gives an empty collection. For two vehicles the separators are true, false; for
    /// one vehicle the separator is just false.
    /// </summary>
    public static ObservableCollection<ParkedCarViewModel> ListToViewModelCollection(
        List<FahrzeugModel> list, MainPageViewModel mainPageViewModel)
    {
        var result = new ObservableCollection<ParkedCarViewModel>();
        if (list != null)
        {
            foreach (var fahrzeug in list)
            {
                result.Add(new ParkedCarViewModel(mainPageViewModel, fahrzeug));
            }

            if (result.Any())
            {
                // hide separator for the last item
                result.Last().ShowSeparator = false;
            }
        }

        return result;
    }
}
