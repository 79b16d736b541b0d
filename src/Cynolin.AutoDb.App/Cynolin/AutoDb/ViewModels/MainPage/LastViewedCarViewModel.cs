/*
 * Wraps one vehicle as a row of the main page's recently viewed list, with a separator flag and a
 * command that hands the tap back to the owning MainPageViewModel. The static helpers convert
 * between plain FahrzeugModel lists and collections of these rows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Models.App.Fahrzeug;

namespace Cynolin.AutoDb.ViewModels.MainPage;

public class LastViewedCarViewModel : BaseViewModel
{
    private readonly MainPageViewModel _mainPageViewModel;
    private FahrzeugModel _fahrzeug;
    private bool _showSeparator = true;

    public LastViewedCarViewModel(
        MainPageViewModel mainPageViewModel,
        FahrzeugModel fahrzeug)
    {
        _mainPageViewModel = mainPageViewModel;
        _fahrzeug = fahrzeug;

        // The command takes its vehicle from the bound command parameter, not from the wrapped
        // field. A parameter that is not a FahrzeugModel reaches ShowCar as null.
        ShowCarCommand = new Command(ShowCar);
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

    public ICommand ShowCarCommand { get; private set; }

    private void ShowCar(object fahrzeug)
    {
        _mainPageViewModel.ShowCar(fahrzeug as FahrzeugModel);
    }

    /// <summary>
    /// A null collection yields an empty list, and rows whose Fahrzeug is null are dropped: rows
    /// holding A, null and B give [A, B].
    /// </summary>
    public static List<FahrzeugModel> ViewModelCollectionToList(
        ObservableCollection<LastViewedCarViewModel> collection)
    {
        var result = new List<FahrzeugModel>();
        if (collection != null)
        {
            foreach (var item in collection
                         .Where(c => c.Fahrzeug != null))
            {
                result.Add(item.Fahrzeug);
            }
        }

        return result;
    }

    /// <summary>
    /// Null list entries are kept as rows here. For three vehicles the separators come out true,
    /// true, false.
    /// </summary>
    public static ObservableCollection<LastViewedCarViewModel> ListToViewModelCollection(
        List<FahrzeugModel> list, MainPageViewModel mainPageViewModel)
    {
        var result = new ObservableCollection<LastViewedCarViewModel>();
        if (list != null)
        {
            foreach (var fahrzeug in list)
            {
                result.Add(new LastViewedCarViewModel(mainPageViewModel, fahrzeug));
            }

            // hide separator for the last item
            if (result.Any())
            {
                result.Last().ShowSeparator = false;
            }
        }

        return result;
    }
}
