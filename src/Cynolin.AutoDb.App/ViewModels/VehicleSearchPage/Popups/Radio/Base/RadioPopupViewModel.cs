/*
 * Base for single-choice popups. The constructor turns each filter string into a radio entry,
 * marks those present in the given selection, and keeps the full set in _listAllEntries. Binding
 * SearchText narrows ListFilterEntries to a filtered copy and flips the list and empty-state
 * flags, while RadioButtonClicked marks exactly one visible entry as selected. Subclasses override
 * InheritAndClosePopup to commit a choice before the popup is popped.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Models.App.Base;
using Cynolin.AutoDb.Services.Ui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Radio.Base
{
    public class RadioPopupViewModel : BaseViewModel
    {
        protected string _selectedOption;

        private string _popupHeadline;
        private string _searchText;
        private double _collectionHeight;
        private bool _emptyStateVisible;
        protected ObservableCollection<RadioButtonEntry> _listAllEntries = new();
        private bool _listVisible = true;

        public RadioPopupViewModel(List<string> filter, List<string> selectedOptions, IDisplayService displayService)
        {
            // A null selection is treated as empty. The filter must not be null, because it is
            // enumerated directly.
            selectedOptions ??= new List<string>();

            foreach (var f in filter)
            {
                _listAllEntries.Add(new RadioButtonEntry
                {
                    Value = f,
                    Description = f,
                    Selected = selectedOptions.Contains(f)
                });
            }

            // Until the first search, the shown collection is the same instance as the full list.
            ListFilterEntries = _listAllEntries;
            // Only the first selected option is kept, or null if there is none.
            _selectedOption = selectedOptions.FirstOrDefault();
            CloseCommand = new Command(async () => await ClosePopup());
            InheritCommand = new Command(async () => await InheritAndClosePopup());
            RadioButtonClicked = new Command(RadioSelect);

            // The list height is whatever the display service computes from the main display info
            // and 310.
            CollectionHeight = displayService.CalculateRestHeight(DeviceDisplay.Current.MainDisplayInfo, 310);
        }

        public string PopupHeadline
        {
            get => _popupHeadline;
            set
            {
                _popupHeadline = value;
                OnPropertyChanged(nameof(PopupHeadline));
            }
        }

        public ObservableCollection<RadioButtonEntry> ListFilterEntries { get; set; }

        public string SearchText
        {
            get => _searchText;
            // The setter does not store the value itself; Search stores it and rebuilds the shown
            // list.
            set => Search(value);
        }

        public double CollectionHeight
        {
            get => _collectionHeight;
            set
            {
                _collectionHeight = value;
                OnPropertyChanged(nameof(CollectionHeight));
            }
        }

        public bool ListVisible
        {
            get => _listVisible;
            set
            {
                _listVisible = value;
                OnPropertyChanged(nameof(ListVisible));
            }
        }

        public bool EmptyStateVisible
        {
            get => _emptyStateVisible;
            set
            {
                _emptyStateVisible = value;
                OnPropertyChanged(nameof(EmptyStateVisible));
            }
        }

        #region Commands

        public ICommand CloseCommand { get; private set; }
        public ICommand InheritCommand { get; private set; }
        public ICommand RadioButtonClicked { get; private set; }

        #endregion


        private void Search(string value)
        {
            _searchText = value;
            // Filtering is a case-insensitive substring match on Value, so "die" keeps "Diesel",
            // and an empty text keeps every entry. The new collection holds the same entry
            // objects, so Selected flags survive filtering.
            ListFilterEntries = new ObservableCollection<RadioButtonEntry>(_listAllEntries?
                .Where(x => x.Value.Contains(SearchText, StringComparison.InvariantCultureIgnoreCase)).ToList());
            OnPropertyChanged(nameof(ListFilterEntries));
            ToggleEmptyState();
        }

        private void RadioSelect(object obj)
        {
            var value = (string)obj;
            // Only entries in the current filtered list are updated. Entries hidden by the search
            // keep their previous Selected value.
            foreach (var entry in ListFilterEntries) entry.Selected = entry.Value == value;

            OnPropertyChanged(nameof(ListFilterEntries));
        }

        protected async Task ClosePopup()
        {
            await MopupService.Instance.PopAsync(true);
        }

        protected virtual async Task InheritAndClosePopup()
        {
            await ClosePopup();
        }

        private void ToggleEmptyState()
        {
            // The list and the empty state are always shown opposite each other.
            if (!ListFilterEntries.Any())
            {
                ListVisible = false;
                EmptyStateVisible = true;
            }
            else
            {
                ListVisible = true;
                EmptyStateVisible = false;
            }
        }
    }
}
