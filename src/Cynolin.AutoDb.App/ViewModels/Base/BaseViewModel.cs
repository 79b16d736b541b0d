/*
 * Provides shared busy, offline and navigation state for page view models, and every property
 * setter raises a change notification so bound views update. ShowSpinner is the hub: it toggles
 * the spinner, dims the content and recolours the navigation and status bars using theme colours
 * read once in the constructor. The navigation helpers wrap Shell navigation in ShowSpinner(true)
 * and ShowSpinner(false). They treat a visible spinner as a busy flag, so a second navigation
 * request made while one is running is dropped. ShowOffline swaps the main content for the offline
 * view.
 */
using CommunityToolkit.Maui.Core.Platform;

namespace Cynolin.AutoDb.App.ViewModels.Base
{
    public class BaseViewModel : BindableObject
    {
        private bool _spinnerVisible;
        private bool _contentVisible = true;
        private bool _offlineVisible;
        private double _contentOpacity = 1;

        private readonly Color _primaryColor;
        private readonly Color _primarySoftColorLight;
        private readonly Color _primarySoftColorDark;
        private Color _navBarBackgroundColor;

        public BaseViewModel()
        {
            // Colours come from the application resource dictionary. A missing key leaves the out
            // value null, and the as cast also yields null for an entry that is not a Color, so
            // these fields may end up null.
            Application.Current.Resources.TryGetValue("Primary", out var primary);
            Application.Current.Resources.TryGetValue("PrimarySoftLight", out var primarySoftLight);
            Application.Current.Resources.TryGetValue("PrimarySoftDark", out var primarySoftDark);
            _primaryColor = primary as Color;
            _primarySoftColorLight = primarySoftLight as Color;
            _primarySoftColorDark = primarySoftDark as Color;
            // The navigation bar starts in the primary colour, which is the same not-busy state
            // that ShowSpinner(false) restores.
            _navBarBackgroundColor = _primaryColor;
        }

        public bool SpinnerVisible
        {
            get { return _spinnerVisible; }
            set
            {
                _spinnerVisible = value;
                OnPropertyChanged(nameof(SpinnerVisible));
            }
        }
        public bool ContentVisible
        {
            get { return _contentVisible; }
            set
            {
                _contentVisible = value;
                OnPropertyChanged(nameof(ContentVisible));
            }
        }
        public bool OfflineVisible
        {
            get { return _offlineVisible; }
            set
            {
                _offlineVisible = value;
                OnPropertyChanged(nameof(OfflineVisible));
            }
        }
        public double ContentOpacity
        {
            get { return _contentOpacity; }
            set
            {
                _contentOpacity = value;
                OnPropertyChanged(nameof(ContentOpacity));
            }
        }
        public Color NavBarBackgroundColor
        {
            get { return _navBarBackgroundColor; }
            set
            {
                _navBarBackgroundColor = value;
                OnPropertyChanged(nameof(NavBarBackgroundColor));
            }
        }

        /// <summary>
        /// Showing sets content opacity to 0.3 and puts the theme's soft colour on both the
        /// navigation bar and the status bar. Hiding restores opacity 1 and the primary colour.
        /// SpinnerVisible is set last, after the visual changes.
        /// </summary>
        public void ShowSpinner(bool show)
        {
            if (show)
            {
                ContentOpacity = 0.3;
                var softColor = GetSoftColor();
                NavBarBackgroundColor = softColor;
                StatusBar.SetColor(softColor);
            }
            else
            {
                ContentOpacity = 1;
                NavBarBackgroundColor = _primaryColor;
                StatusBar.SetColor(_primaryColor);
            }
            SpinnerVisible = show;
        }

        public virtual void ShowOffline(bool show)
        {
            ContentVisible = !show;
            OfflineVisible = show;
        }

        protected async Task Back()
        {
            await NavigateTo("..");
        }
        protected async Task BackToMain()
        {
            await NavigateTo("//main");
        }
        /// <summary>
        /// SpinnerVisible doubles as a busy flag: if a spinner is already showing, the call returns
        /// without navigating. Otherwise the spinner stays up until GoToAsync completes.
        /// </summary>
        protected async Task NavigateTo(ShellNavigationState state, IDictionary<string, object> parameters = null)
        {
            if (!SpinnerVisible)
            {
                ShowSpinner(true);

                if (parameters != null)
                {
                    await Shell.Current.GoToAsync(state, parameters);
                }
                else
                {
                    await Shell.Current.GoToAsync(state);
                }

                ShowSpinner(false);
            }
        }

        protected async Task NavigateToAndRemove(ShellNavigationState state, Page pageToRemove, IDictionary<string, object> parameters = null)
        {
            if (!SpinnerVisible)
            {
                ShowSpinner(true);

                if (parameters != null)
                {
                    await Shell.Current.GoToAsync(state, parameters);
                }
                else
                {
                    await Shell.Current.GoToAsync(state);
                }

                // The given page is taken out of the navigation stack only after the new route has
                // been navigated to, so it is removed from behind the page now shown.
                Application.Current.MainPage.Navigation.RemovePage(pageToRemove);

                ShowSpinner(false);
            }
        }

        protected async Task OpenUrl(string url)
        {
            ShowSpinner(true);
            // The url must be absolute, because the Uri constructor throws for a relative or
            // malformed string.
            var uri = new Uri(url);
            await Browser.Default.OpenAsync(uri);
            ShowSpinner(false);
        }

        private Color GetSoftColor()
        {
            // Any theme other than Light, including Unspecified, uses the dark soft colour.
            if (Application.Current.RequestedTheme == AppTheme.Light)
            {
                return _primarySoftColorLight;
            }
            else
            {
                return _primarySoftColorDark;
            }
        }
    }
}
