/*
 * Shows alerts and confirmations either as awaitable tasks or with a callback; button labels
 * default to "OK", "Ja" and "Nein".
 */
namespace Cynolin.AutoDb.Services.Ui;

public interface IAlertService
{
    Task ShowAlertAsync(string title, string message, string cancel = "OK");
    Task<bool> ShowConfirmationAsync(string title, string message, string accept = "Ja", string cancel = "Nein");
    
    void ShowAlert(string title, string message, string cancel = "OK");
    void ShowConfirmation(string title, string message, Action<bool> callback, string accept = "Ja", string cancel = "Nein");
}
