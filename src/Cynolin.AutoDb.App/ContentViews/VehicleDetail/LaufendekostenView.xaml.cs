/*
 * Content view whose constructor only builds its XAML-declared visual tree.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class LaufendekostenView : ContentView
{
   public LaufendekostenView()
   {
      InitializeComponent();
   }
}
