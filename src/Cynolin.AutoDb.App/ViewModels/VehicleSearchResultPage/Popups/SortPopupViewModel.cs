/*
 * Drives the sort-choice popup: it builds one radio entry per SortOption value and marks the
 * current option as selected. Clicking an entry selects only that entry. Confirming parses the
 * selected entry's name back into a SortOption and writes it to the results page's TempSortOption
 * before the popup is closed.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Microsoft.Maui.Controls;
using Mopups.Services;
using Cynolin.AutoDb.Models.App.Base;
using Cynolin.AutoDb.Models.App.VehicleSearch.Enums;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchResultPage.Popups
{
    public class SortPopupViewModel : BaseViewModel
    {
        private readonly VehicleSearchResultPageViewModel _resultPageViewModel;

        private ObservableCollection<RadioButtonEntry> _entries = new ObservableCollection<RadioButtonEntry>();

        public SortPopupViewModel(SortOption sortOption, VehicleSearchResultPageViewModel resultPageViewModel)
        {
            foreach (var enumValue in System.Enum.GetValues(typeof(SortOption)))
            {
                // Value holds the enum name, which InheritAndClosePopup parses back, while
                // Description is the text shown to the user.
                _entries.Add(new RadioButtonEntry
                {
                    Value = System.Enum.GetName(typeof(SortOption), enumValue),
                    Description = ((SortOption)enumValue).SortOptionText(),
                    Selected = (int)sortOption == (int)enumValue
                });
            }
            _resultPageViewModel = resultPageViewModel;
            CloseCommand = new Command(async () => await ClosePopup());

            InheritCommand = new Command(async () => await InheritAndClosePopup());

            RadioButtonClicked = new Command(RadioSelect);
        }

        public ICommand CloseCommand { get; private set; }
        public ICommand InheritCommand { get; private set; }
        
        public ICommand RadioButtonClicked { get; private set; }

        public ObservableCollection<RadioButtonEntry> Entries
        {
            get { return _entries; }
            set 
            {
                _entries = value;
                OnPropertyChanged(nameof(Entries));
            }
        }
        
        private void RadioSelect(object obj)
        {
            // The command parameter must be a string matching an entry's Value, or the cast
            // throws; a string that matches none leaves every entry unselected.
            string value = (string)obj;
            
            foreach (var item in Entries)
            {
                item.Selected = item.Value == value;
            }
            // The event is raised for the whole collection as well as for each entry's Selected
            // change, so views bound to Entries are refreshed.
            OnPropertyChanged(nameof(Entries));
        }

        private async Task InheritAndClosePopup()
        {
            ShowSpinner(true);
            var selectedItem = _entries.FirstOrDefault(e => e.Selected);
            // If nothing is selected, TempSortOption keeps its previous value and the popup still
            // closes.
            if (selectedItem != null)
            {
                _resultPageViewModel.TempSortOption = (SortOption)System.Enum.Parse(typeof(SortOption), selectedItem.Value);
            }
            await ClosePopup();
            ShowSpinner(false);
        }

        private async Task ClosePopup()
        {
            // PopAsync closes the topmost popup on the Mopups stack, which is this one while it is
            // open.
            await MopupService.Instance.PopAsync();
        }
    }
}
