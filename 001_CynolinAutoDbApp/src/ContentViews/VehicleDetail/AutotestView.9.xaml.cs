using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Maui.Markup.LeftToRight;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Api.ApiClient;
using Cynolin.AutoDb.App.Helper;
using Cynolin.AutoDb.Models.Autotest;
using Microsoft.Maui.Controls;
using Cynolin.AutoDb.Services.ServiceInterfaces;
using Cynolin.AutoDb.App.Services;
using Cynolin.AutoDb.Models.Auth;
using Cynolin.AutoDb.App.ViewModels.Pages.VehicleDetail;
using Cynolin.AutoDb.Models.Ecu;
using Cynolin.AutoDb.Models.Vehicle;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class AutotestView : Microsoft.Maui.Controls.ContentView
{
    private sealed partial class ResultHelper
    {
        /// <summary>
        /// Pairs the given value with a true flag, so callers can return text and outcome together.
        /// The value is passed through unchanged, including null or empty strings.
        /// </summary>
        private static (string, bool) CreateSuccess(string value)
        {
            // The flag is always true here.
            return (value, true);
        }
    }
}
