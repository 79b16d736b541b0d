/*
 * Builds two list cell layouts in code for the main page: one for parked cars, with a picture, two
 * text lines, a delete icon and a separator, and one for last viewed cars, with a picture, two
 * text lines and a separator. Each LoadDataTemplate call creates a new ViewCell whose controls
 * bind by path to the row's binding context, so one template serves every row. That context
 * supplies the commands, the Fahrzeug parameter and ShowSeparator. Styles and colours are read
 * from application resources through the static LookupResource, which both templates share.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.App
{
    public partial class MainPage
    {
        private sealed partial class ParkedCarCellTemplate
        {
            /// <summary>
            /// Builds one parked-car cell. Rows of 64 and 20 plus the 16 top margin make each cell
            /// 100 units tall. The columns hold the picture (128), the text (the rest) and the
            /// delete icon (24).
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cellGrid = new Grid
                {
                    Margin = new Thickness(0, 16, 0, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(128)),
                        new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                        new ColumnDefinition(new GridLength(24)),
                    },
                    RowDefinitions =
                    {
                        new RowDefinition(new GridLength(64)),
                        new RowDefinition(new GridLength(20)),
                    },
                };

                // A tap anywhere on the row sends Fahrzeug to ShowParkedCommand.
                var showTap = new TapGestureRecognizer();
                showTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowParkedCommand");
                showTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Fahrzeug");
                cellGrid.GestureRecognizers.Add(showTap);

                // The picture is a button bound to the same command and parameter as the row tap,
                // so tapping it opens the same car. It gets no column or row, so it sits in column
                // 0, row 0.
                var previewButton = new ImageButton
                {
                    Margin = new Thickness(0, 0, 16, 0),
                    Padding = new Thickness(0),
                    CornerRadius = 8,
                };
                previewButton.SetBinding(ImageButton.SourceProperty, "Fahrzeug.Assets.ImageUrlPreview");
                previewButton.SetBinding(ImageButton.CommandProperty, "ShowParkedCommand");
                previewButton.SetBinding(ImageButton.CommandParameterProperty, "Fahrzeug");
                cellGrid.Children.Add(previewButton);

                var textGrid = new Grid
                {
                    Margin = new Thickness(0, 0, 16, 0),
                    RowDefinitions =
                    {
                        new RowDefinition(new GridLength(24)),
                        new RowDefinition(),
                    },
                };
                // The nested grid holds the text in column 1 of the top row. Its own 24-unit row
                // holds the title, and the remaining space holds the model line.
                Grid.SetColumn(textGrid, 1);

                var titleLabel = new Label
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    Style = LookupResource("labelL") as Style,
                };
                Grid.SetColumn(titleLabel, 0);
                Grid.SetRow(titleLabel, 0);
                titleLabel.SetBinding(Label.TextProperty, "Fahrzeug.Details.Eckdaten.MarkePlusBaureihe");
                textGrid.Children.Add(titleLabel);

                var modelLabel = new Label
                {
                    Style = LookupResource("labelLight") as Style,
                };
                Grid.SetColumn(modelLabel, 0);
                Grid.SetRow(modelLabel, 1);
                modelLabel.SetBinding(Label.TextProperty, "Fahrzeug.Details.Eckdaten.Fahrzeug");
                textGrid.Children.Add(modelLabel);

                cellGrid.Children.Add(textGrid);

                // Column 2, top row. It aligns to the start with an 8-unit top margin, so the icon
                // stays near the title rather than being centred in the 64-unit row.
                var deleteImage = new Image
                {
                    Margin = new Thickness(0, 8, 0, 0),
                    Source = ImageSource.FromFile("delete"),
                    WidthRequest = 24,
                    HeightRequest = 24,
                    VerticalOptions = LayoutOptions.Start,
                };
                Grid.SetColumn(deleteImage, 2);

                // The delete icon has its own recognizer, which passes the same Fahrzeug to
                // DeleteParkedCommand instead of the show command.
                var deleteTap = new TapGestureRecognizer();
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, "DeleteParkedCommand");
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Fahrzeug");
                deleteImage.GestureRecognizers.Add(deleteTap);

                // SetAppThemeColor takes the light-theme value first, so the icon is tinted Black
                // in the light theme and White in the dark theme. A missing resource key gives a
                // null colour.
                var tintBehavior = new IconTintColorBehavior();
                tintBehavior.SetAppThemeColor(
                    IconTintColorBehavior.TintColorProperty,
                    LookupResource("Black") as Color,
                    LookupResource("White") as Color);
                deleteImage.Behaviors.Add(tintBehavior);

                cellGrid.Children.Add(deleteImage);

                // The separator sits in the 20-unit bottom row and spans the text and icon
                // columns, so it starts under the text, not under the picture. The -16 right
                // margin stretches it 16 units past the cell's right edge. Its visibility follows
                // ShowSeparator.
                var separator = new BoxView
                {
                    Style = LookupResource("BoxViewHorizontalLine") as Style,
                    Margin = new Thickness(0, 14, -16, 0),
                };
                Grid.SetRow(separator, 1);
                Grid.SetColumn(separator, 1);
                Grid.SetColumnSpan(separator, 2);
                separator.SetBinding(VisualElement.IsVisibleProperty, "ShowSeparator");
                cellGrid.Children.Add(separator);

                return new ViewCell { View = cellGrid };
            }

            /// <summary>
            /// Returns the application resource stored under key. It returns null when there is no
            /// current application or the key is missing, and the callers' "as" casts then leave
            /// the style or colour null. It is static so LastViewedCarsTemplate can call it through
            /// the class name.
            /// </summary>
            internal static object LookupResource(string key)
            {
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }

                return null;
            }
        }

        private sealed class LastViewedCarsTemplate
        {
            /// <summary>
            /// All bindings resolve against the row's binding context, which must provide
            /// ShowCarCommand, Fahrzeug and ShowSeparator.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Rows of 48 and 16 plus the 8 top margin make each cell 72 units tall. Columns
                // hold the picture (96) and the text (the rest).
                var cellGrid = new Grid
                {
                    Margin = new Thickness(0, 8, 0, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(96)),
                        new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                    },
                    RowDefinitions =
                    {
                        new RowDefinition(new GridLength(48)),
                        new RowDefinition(new GridLength(16)),
                    },
                };

                // A tap anywhere on the row sends Fahrzeug to ShowCarCommand.
                var showTap = new TapGestureRecognizer();
                showTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowCarCommand");
                showTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Fahrzeug");
                cellGrid.GestureRecognizers.Add(showTap);

                // Unlike the parked-car picture, this is a plain Image with no command of its own.
                var previewImage = new Image
                {
                    Margin = new Thickness(0, 0, 16, 0),
                };
                previewImage.SetBinding(Image.SourceProperty, "Fahrzeug.Assets.ImageUrlPreview");
                cellGrid.Children.Add(previewImage);

                // A stack layout places the title and model lines one below the other in column 1,
                // row 0, with no fixed row heights as the parked-car cell has.
                var textLayout = new VerticalStackLayout();
                Grid.SetColumn(textLayout, 1);

                var titleLabel = new Label
                {
                    Style = ParkedCarCellTemplate.LookupResource("labelL") as Style,
                };
                titleLabel.SetBinding(Label.TextProperty, "Fahrzeug.Details.Eckdaten.MarkePlusBaureihe");
                textLayout.Children.Add(titleLabel);

                var modelLabel = new Label
                {
                    Style = ParkedCarCellTemplate.LookupResource("labelLight") as Style,
                };
                modelLabel.SetBinding(Label.TextProperty, "Fahrzeug.Details.Eckdaten.Fahrzeug");
                textLayout.Children.Add(modelLabel);

                cellGrid.Children.Add(textLayout);

                // Here the separator spans both columns, so it also runs under the picture, and
                // End alignment pins it to the bottom of the 16-unit row.
                var separator = new BoxView
                {
                    Style = ParkedCarCellTemplate.LookupResource("BoxViewHorizontalLine") as Style,
                    VerticalOptions = LayoutOptions.End,
                };
                Grid.SetRow(separator, 1);
                Grid.SetColumnSpan(separator, 2);
                separator.SetBinding(VisualElement.IsVisibleProperty, "ShowSeparator");
                cellGrid.Children.Add(separator);

                return new ViewCell { View = cellGrid };
            }
        }
    }
}
