/*
 * Builds the row template for a list of removable items: a grid whose wide column shows the item's
 * text and whose narrow right column shows a red close icon, all wrapped in a ViewCell.
 */
using Cynolin.AutoDb.App.ViewModels;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

[XamlFilePath("ContentViews\\VehicleDetail\\PannenMaengelView.xaml")]
public partial class PannenMaengelView: ContentView
{
    /// <summary>
    /// Every call creates a new grid, label and image, so no views are shared between rows.
    /// </summary>
    private static ViewCell CreateRemovableItemCell()
    {
        var grid = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Auto) },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(20d))
            }
        };

        var label = new Label
        {
            VerticalTextAlignment = TextAlignment.Center
        };
        // The "." path binds to the cell's whole binding context, meaning the item itself, rather
        // than to one of its properties.
        label.SetBinding(Label.TextProperty, new Binding("."));
        grid.Add(label, 0, 0);

        var image = new Image
        {
            Source = ImageSource.FromFile("close_red"),
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center
        };
        grid.Add(image, 1, 0);

        return new ViewCell { View = grid };
    }
}
