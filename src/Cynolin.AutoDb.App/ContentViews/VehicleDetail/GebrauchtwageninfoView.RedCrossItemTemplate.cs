#pragma warning disable
#nullable disable
namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class GebrauchtwageninfoView : global::Microsoft.Maui.Controls.ContentView
{
    /// <summary>
    /// Each weakness becomes a row split into two equal star columns, with the text in the left
    /// half and a red cross right-aligned in the right half. At 300 units wide each half is 150.
    /// </summary>
    private static global::Microsoft.Maui.Controls.DataTemplate CreateRedCrossItemTemplate()
    {
        return new global::Microsoft.Maui.Controls.DataTemplate(() =>
        {
            var grid = new global::Microsoft.Maui.Controls.Grid
            {
                ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection(
                    new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star),
                    new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star)),
                Padding = new global::Microsoft.Maui.Thickness(0, 15, 0, 0)
            };

            var label = new global::Microsoft.Maui.Controls.Label();
            label.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("."));
            global::Microsoft.Maui.Controls.Grid.SetColumn(label, 0);
            grid.Children.Add(label);

            var image = new global::Microsoft.Maui.Controls.Image
            {
                Source = global::Microsoft.Maui.Controls.ImageSource.FromFile("close_red"),
                HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.End,
                VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center
            };
            global::Microsoft.Maui.Controls.Grid.SetColumn(image, 1);
            grid.Children.Add(image);

            // ListView items must be cells, so the grid is wrapped in a ViewCell.
            return new global::Microsoft.Maui.Controls.ViewCell
            {
                View = grid
            };
        });
    }
}
