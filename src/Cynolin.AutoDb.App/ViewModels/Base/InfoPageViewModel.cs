/*
 * Backs an info page with two commands: one returns to the main route, and one opens the device
 * mail composer with a fixed subject, addressed to the string form of the command parameter. When
 * composing isn't supported, the email command does nothing.
 */
using CommunityToolkit.Maui.Core;
using System.Windows.Input;

namespace Cynolin.AutoDb.App.ViewModels.Base
{
    public class InfoPageViewModel : BaseViewModel
    {
        public InfoPageViewModel()
        {
            BackToMainCommand = new Command(async () => await BackToMain());
            EmailCommand = new Command(async obj => await SendEmail(obj));
        }

        public ICommand BackToMainCommand { get; private set; }
        public ICommand EmailCommand { get; private set; }

        private async static Task SendEmail(object? obj)
        {
            if (Email.Default.IsComposeSupported)
            {
                string subject = "CYNOLIN Autodatenbank App";
                string[] recipients = [obj.ToString()];

                var message = new EmailMessage
                {
                    Subject = subject,
                    To = [.. recipients],
                };

                await Email.Default.ComposeAsync(message);
            }
        }
    }
}
