/*
 * Shows alerts and yes/no dialogs on the current main page. The async methods return the dialog
 * task; the void variants queue it on the page's dispatcher and pass a confirmation answer to a
 * callback.
 */
namespace Cynolin.AutoDb.Services.Ui;

public class AlertService : IAlertService
{
    public Task ShowAlertAsync(string title, string message, string cancel = "OK")
    {
        return Application.Current.MainPage.DisplayAlert(title, message, cancel);
    }

    public Task<bool> ShowConfirmationAsync(string title, string message, string accept = "Ja", string cancel = "Nein")
    {
        return Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
    }

    public void ShowAlert(string title, string message, string cancel = "OK")
    {
        Application.Current.MainPage.Dispatcher.Dispatch(async () =>
        {
            await ShowAlertAsync(title, message, cancel);
        });
    }

    public void ShowConfirmation(string title, string message, Action<bool> callback, string accept = "Ja", string cancel = "Nein")
    {
        Application.Current.MainPage.Dispatcher.Dispatch(async () =>
        {
	        var result = await ShowConfirmationAsync(title, message, accept, cancel);
            // The callback runs only after the user answers, inside the dispatched action.
            callback(result);
        });
    }
}
