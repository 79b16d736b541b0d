/*
 * Builds, in code, the template for each make item: an image and a text label share one grid cell
 * inside a styled, shadowed border, and tapping the border runs a search command taken from the
 * page's view model. Styles are looked up by key, first in the page's resources and then in the
 * application's.
 */
using Cynolin.AutoDb.ViewModels.MainPage;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.App
{
    public partial class MainPage : ContentPage
    {
        private DataTemplate CreateMarkeItemTemplate()
        {
            // The factory runs once per realized item, so each item gets its own view tree bound
            // to that item's data.
            return new DataTemplate(() =>
            {
                var image = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                image.SetBinding(Image.SourceProperty, "ImageUrl");
                // The image and label sit in the same grid cell, so their separate visibility
                // bindings decide which one shows, or whether both overlap.
                image.SetBinding(VisualElement.IsVisibleProperty, "ShowImage");

                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Style = FindStyle("labelXSOnLightBg")
                };
                label.SetBinding(Label.TextProperty, "Bezeichnung");
                label.SetBinding(VisualElement.IsVisibleProperty, "ShowBezeichnung");

                var content = new Grid();
                content.Children.Add(image);
                content.Children.Add(label);

                var tap = new TapGestureRecognizer();
                // The command comes from the nearest ancestor whose binding context is a
                // MainPageViewModel, not from the item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("VehicleSearchWithMarkeCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MainPageViewModel))));
                // "." passes the item itself as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var border = new Border
                {
                    Style = FindStyle("BorderMarkeStart"),
                    Shadow = new Shadow
                    {
                        Brush = Brush.Black,
                        Offset = new Point(0d, 1d),
                        Radius = 0f,
                        Opacity = 0.6f
                    },
                    Content = content
                };
                border.GestureRecognizers.Add(tap);

                var root = new Grid
                {
                    Margin = new Thickness(8d, 0d, 0d, 0d)
                };
                root.Children.Add(border);
                return root;
            });
        }

        private Style FindStyle(string key)
        {
            // Page resources win over application ones; a non-Style value under the key gives null
            // without falling back.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value as Style;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue as Style;
            }

            return null;
        }
    }
}
