/*
 * Declares the nested sealed class AutotestPathResult inside AutotestView, giving it a public
 * parameterless constructor with an empty body.
 */
using Cynolin.AutoDb.App.ContentViews;
using Cynolin.AutoDb.App.ViewModels;
using System.Net.Http;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail
{
    public partial class AutotestView : ContentView
    {
        private sealed partial class AutotestPathResult
        {
            /// <summary>
            /// The body is empty, so construction does no setup of its own.
            /// </summary>
            public AutotestPathResult()
            {
            }
        }
    }
}
