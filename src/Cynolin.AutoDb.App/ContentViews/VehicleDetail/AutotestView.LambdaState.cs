/*
 * Adds a private nested LambdaState class, with no fields, to AutotestView.
 */
using Cynolin.AutoDb.Services;
using Microsoft.Extensions.Logging;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail
{
    public partial class AutotestView : ContentView
    {
        /// <summary>
        /// Being private and nested, only AutotestView's own code can create it.
        /// </summary>
        private sealed class LambdaState
        {
            public LambdaState()
            {
            }
        }
    }
}
