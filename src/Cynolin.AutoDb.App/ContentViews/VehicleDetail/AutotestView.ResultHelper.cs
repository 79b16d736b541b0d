/*
 * Pairs a given value with a true flag as a success result, inside a private helper nested in the
 * autotest view.
 */
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Maui.Markup.LeftToRight;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.App.Helper;
using Microsoft.Maui.Controls;
using Mopups.Services;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class AutotestView : Microsoft.Maui.Controls.ContentView
{
    private sealed partial class ResultHelper
    {
        /// <summary>
        /// The value goes through unchanged, even when null or empty, because nothing checks it;
        /// the second item is always true.
        /// </summary>
        private static (string, bool) CreateSuccess(string value)
        {
            return (value, true);
        }
    }
}
