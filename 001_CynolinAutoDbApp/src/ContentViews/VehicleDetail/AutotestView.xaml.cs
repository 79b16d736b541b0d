using Cynolin.AutoDb.App.ContentViews.VehicleDetail;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail
{
    [XamlFilePath("ContentViews\\VehicleDetail\\AutotestView.xaml")]
    public partial class AutotestView : ContentView
    {
        /// <summary>
        /// Builds the view from its markup; the view holds no other logic.
        /// </summary>
        public AutotestView()
        {
            // Must run first, before any named element of the markup is used.
            InitializeComponent();
        }
    }
}
