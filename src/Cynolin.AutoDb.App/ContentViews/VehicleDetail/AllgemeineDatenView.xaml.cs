/*
 * MAUI content view whose layout is loaded from its paired XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail
{
    public partial class AllgemeineDatenView : ContentView
    {
        public AllgemeineDatenView()
        {
            // Must run first; fields for named XAML elements stay null until then.
            InitializeComponent();
        }
    }
}
