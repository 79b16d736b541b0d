// Stand-in for Mopups.Services.MopupService and Mopups.Interfaces.IPopupNavigation (Mopups library):
// the popup stack over the app's current window.
using Mopups.Pages;

namespace Mopups.Interfaces
{
    public interface IPopupNavigation
    {
        /// <summary>The open popups, the topmost last.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        /// <summary>Shows the popup above the current window; returns once it is shown.</summary>
        Task PushAsync(PopupPage page, bool animate = true);

        /// <summary>Closes the topmost popup.</summary>
        Task PopAsync(bool animate = true);
    }
}

namespace Mopups.Services
{
    using Mopups.Interfaces;

    public static class MopupService
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();
    }

    /// <summary>
    /// A pushed popup joins the element tree under the current window (else the application), so
    /// its resources resolve as on a page, and it appears; a popped one disappears and leaves it.
    /// </summary>
    public sealed class PopupNavigation : IPopupNavigation
    {
        private readonly List<PopupPage> _popupStack = [];

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_popupStack) return _popupStack.ToList(); }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (_popupStack)
            {
                if (_popupStack.Contains(page))
                {
                    throw new InvalidOperationException("The popup is already shown.");
                }
                _popupStack.Add(page);
            }
            var application = Application.Current;
            page.Parent = (Element)application?.Windows.FirstOrDefault() ?? application;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (_popupStack)
            {
                if (_popupStack.Count == 0)
                {
                    throw new InvalidOperationException("No popup is shown.");
                }
                page = _popupStack[^1];
                _popupStack.RemoveAt(_popupStack.Count - 1);
            }
            page.SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }
    }
}
