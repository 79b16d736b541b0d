/*
 * Builds the row template for a list of crash test results: each row is a two-row grid with the
 * result's name and value on top and a progress bar below. Styles and colours come from
 * FindResource, which checks the view's own resources before the application's, so local keys win.
 * Because the results are cast with "as", a missing or wrongly typed key yields a null style or
 * colour instead of an exception.
 */
namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

using Cynolin.AutoDb.Models.App.Fahrzeug;


public partial class CrashtestView : ContentView
{
    private DataTemplate CreateErgebnisItemTemplate()
    {
        // The factory runs once per created cell, so each row gets its own controls bound to that
        // row's item.
        return new DataTemplate(() =>
        {
            // The first column takes the remaining width and the second is fixed at 30 units for
            // the value label.
            var grid = new Grid
            {
                Margin = new Thickness(0, 0, 0, 0),
                RowSpacing = 5,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(30))
                }
            };

            var bezeichnungLabel = new Label
            {
                Style = FindResource("labelExtraLight") as Style
            };
            bezeichnungLabel.SetBinding(Label.TextProperty, nameof(FahrzeugCrashtestErgebnisItemModel.Bezeichnung));
            Grid.SetRow(bezeichnungLabel, 0);
            Grid.SetColumn(bezeichnungLabel, 0);
            grid.Children.Add(bezeichnungLabel);

            var erfuellungsgradLabel = new Label
            {
                Style = FindResource("labelLight") as Style
            };
            erfuellungsgradLabel.SetBinding(Label.TextProperty, nameof(FahrzeugCrashtestErgebnisItemModel.Erfuellungsgrad));
            Grid.SetRow(erfuellungsgradLabel, 0);
            Grid.SetColumn(erfuellungsgradLabel, 1);
            grid.Children.Add(erfuellungsgradLabel);

            var erfuellungsgradBar = new ProgressBar();
            Grid.SetRow(erfuellungsgradBar, 1);
            Grid.SetColumnSpan(erfuellungsgradBar, 2);
            // The bar is black under the light theme and white under the dark theme.
            erfuellungsgradBar.SetAppThemeColor(
                ProgressBar.ProgressColorProperty,
                FindResource("Black") as Color,
                FindResource("White") as Color);
            // ProgressBar reads Progress as a fraction and clamps it to 0 through 1.
            erfuellungsgradBar.SetBinding(ProgressBar.ProgressProperty, nameof(FahrzeugCrashtestErgebnisItemModel.ErfuellungsgradProzent));
            grid.Children.Add(erfuellungsgradBar);

            return new ViewCell { View = grid };
        });
    }

    private object FindResource(string key)
    {
        // Returns null when neither the view nor the current application defines the key.
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        return null;
    }
}
