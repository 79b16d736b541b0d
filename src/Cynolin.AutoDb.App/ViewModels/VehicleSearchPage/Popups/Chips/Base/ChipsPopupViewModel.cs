/*
 * Shared logic for multi-select chip popups. The constructor copies the caller's current
 * selection, the view toggles chips through ChipSelectedCommand, and InheritCommand lets
 * subclasses write the copy back before the popup is popped from the Mopups stack. Subclasses call
 * PopulateListFilterEntries from their own constructor after setting the headline, because the
 * base constructor only prepares the selection and the commands.
 */
using Cynolin.AutoDb.App.ContentViews.Base;
using Cynolin.AutoDb.App.ViewModels.Base;
using Cynolin.AutoDb.Models.App.VehicleSearch;
using Microsoft.Maui.Controls;
using Mopups.Services;
using System.Windows.Input;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage.Popups.Chips.Base
{
    public class ChipsPopupViewModel : BaseViewModel
    {
        /// <summary>
        /// Working copy of the selection. ChipSelected edits it, and subclass overrides of
        /// InheritAndClosePopup hand it to the page.
        /// </summary>
        protected List<string> _selectedChips;
        protected bool _additionalSwitch;

        private string _popupHeadline;
        private bool _additionalSwitchVisible;
        private string _additionalSwitchLabel;

        public List<ChipsPopupEntry> ListFilterEntries { get; set; } = new();

        public ChipsPopupViewModel(List<string> selectedChips)
        {
            // A null selection starts empty. Otherwise a new list is made, so toggling chips does
            // not change the page's list until the user confirms.
            _selectedChips = selectedChips == null ? new List<string>() : new List<string>(selectedChips);
            ChipSelectedCommand = new Command(ChipSelected);
            CloseCommand = new Command(async () => await ClosePopup());
            InheritCommand = new Command(async () => await InheritAndClosePopup());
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

        public bool AdditionalSwitchVisible
        {
            get => _additionalSwitchVisible;
            set
            {
                _additionalSwitchVisible = value;
                OnPropertyChanged(nameof(AdditionalSwitchVisible));
            }
        }

        public bool AdditionalSwitch
        {
            get => _additionalSwitch;
            set
            {
                _additionalSwitch = value;
                OnPropertyChanged(nameof(AdditionalSwitch));
            }
        }

        public string AdditionalSwitchLabel
        {
            get => _additionalSwitchLabel;
            set
            {
                _additionalSwitchLabel = value;
                OnPropertyChanged(nameof(AdditionalSwitchLabel));
            }
        }

        #region Commands

        public ICommand ChipSelectedCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }
        public ICommand InheritCommand { get; private set; }

        #endregion

        protected void ChipSelected(object chip)
        {
            // The command parameter must be the ChipView itself. Its IsSelected flag decides
            // whether the title is removed from or added to the selection.
            var chipView = (ChipView)chip;
            if (chipView.IsSelected)
            {
                _selectedChips.Remove(chipView.Title);
                chipView.IsSelected = false;
            }
            else
            {
                _selectedChips.Add(chipView.Title);
                chipView.IsSelected = true;
            }
        }

        protected async Task ClosePopup()
        {
            await MopupService.Instance.PopAsync(true);
        }

        protected virtual async Task InheritAndClosePopup()
        {
            await ClosePopup();
        }

        protected virtual void PopulateListFilterEntries(List<string> filter)
        {
            // An entry starts selected when its text is already in the copied selection, for
            // example "Diesel" appearing in both lists.
            foreach (var item in filter) ListFilterEntries.Add(new ChipsPopupEntry(item, _selectedChips.Contains(item)));
        }
    }
}
