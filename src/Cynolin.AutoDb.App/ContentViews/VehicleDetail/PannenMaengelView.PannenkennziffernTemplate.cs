/*
 * Builds in code the cell for one Pannenkennziffern row: a ViewCell around a one-row grid showing
 * the year on the left, the count text in an auto-width middle column and a small colored marker
 * at the far right. Each child binds by property name to the row's item, and every call creates
 * new controls.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

using Cynolin.AutoDb.Models.Apil.Fahrzeug.PannenUndMaengel;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail
{
    public partial class PannenMaengelView : ContentView
    {
        private sealed partial class PannenkennziffernTemplate
        {
            internal object LoadDataTemplate()
            {
                Label jahrLabel = new Label();
                BoxView farbBox = new BoxView();
                Label anzahlLabel = new Label();
                Grid grid = new Grid();
                ViewCell viewCell = new ViewCell();

                grid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star));
                // The last column is fixed at 9 units to match the box's 9-unit height request, so
                // the stretched marker comes out 9 by 9.
                grid.ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(new GridLength(9.0)));
                grid.RowSpacing = 5.0;
                // Vertical padding only: 8 above and below, none at the sides.
                grid.Padding = new Thickness(0.0, 8.0);
                grid.ColumnSpacing = 10.0;

                Grid.SetRow(jahrLabel, 0);
                Grid.SetColumn(jahrLabel, 0);
                jahrLabel.SetBinding(Label.TextProperty, new Binding(nameof(Pannenkennziffern.Jahr)));
                grid.Children.Add(jahrLabel);

                // Placement comes from the column index, not the order of adding, so the box lands
                // right of the count label.
                Grid.SetColumn(farbBox, 2);
                Grid.SetRow(farbBox, 0);
                farbBox.HeightRequest = 9.0;
                farbBox.CornerRadius = new CornerRadius(2.0);
                farbBox.SetBinding(BoxView.ColorProperty, new Binding(nameof(Pannenkennziffern.Color)));
                grid.Children.Add(farbBox);

                Grid.SetRow(anzahlLabel, 0);
                Grid.SetColumn(anzahlLabel, 1);
                anzahlLabel.SetBinding(Label.TextProperty, new Binding(nameof(Pannenkennziffern.AnzahlAnzeige)));
                grid.Children.Add(anzahlLabel);

                viewCell.View = grid;
                return viewCell;
            }
        }
    }
}
