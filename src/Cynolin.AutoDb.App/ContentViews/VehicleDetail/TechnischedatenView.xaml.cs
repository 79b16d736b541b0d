/*
 * A MAUI content view that builds its layout from its paired XAML markup when constructed.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class TechnischedatenView : ContentView
{
    public TechnischedatenView()
    {
        // Creates the XAML-defined elements, so it must run before any code touches them.
        InitializeComponent();
    }
}
