/*
 * Builds the legend template for the breakdowns-and-defects view and sets the view's color
 * converter to match the app theme. The template is a six-row grid: a year header and then five
 * rating labels. Each label gets its text from a binding and its style from a key lookup. That
 * lookup checks the view's resources and then the application's.
 */
using Cynolin.AutoDb.App.Converters;
using Microsoft.Extensions.Options;
using Microsoft.Maui.Controls.Xaml;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.PannenUndMaengel;
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Microsoft.Maui.Layouts;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PannenMaengelView : ContentView
{
    protected override void OnParentSet()
    {
        base.OnParentSet();

        // Runs each time the parent is set, so the converter reflects the theme current at that
        // moment; nothing happens if the resource is missing or isn't a ColorConverter.
        if (this.Resources.TryGetValue("colorConverter", out var converterObj) && converterObj is ColorConverter converter)
        {
            converter.DarkMode = Application.Current!.RequestedTheme == AppTheme.Dark;
        }
    }

    private DataTemplate CreateLegendeTemplate()
    {
        return new DataTemplate(() =>
        {
            // Six 30-unit labels plus 15 padding above and below.
            var grid = new Grid
            {
                HeightRequest = 210,
                Padding = new Thickness(15),
            };

            grid.RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto));
            grid.ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto));

            var jahrLabel = CreateLegendeLabel(nameof(Legende.Jahr), "labelHeaderXS");
            Grid.SetRow(jahrLabel, 0);
            grid.Children.Add(jahrLabel);

            // Rows 1 to 5 bind to Bewertung._1 through Bewertung._5; for example, row 3 binds
            // Bewertung._3.
            for (int row = 1; row <= 5; row++)
            {
                var bewertungLabel = CreateLegendeLabel($"Bewertung._{row}", "labelExtraLightL");
                Grid.SetRow(bewertungLabel, row);
                Grid.SetColumn(bewertungLabel, 0);
                grid.Children.Add(bewertungLabel);
            }

            return grid;
        });
    }

    private Label CreateLegendeLabel(string bindingPath, string styleKey)
    {
        var label = new Label
        {
            HeightRequest = 30,
            Style = FindStyle(styleKey),
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
        };
        // The path resolves against each templated item's BindingContext, not against this view.
        label.SetBinding(Label.TextProperty, new Binding(bindingPath));
        return label;
    }

    /// <summary>
    /// A key found locally but holding a non-Style value returns null without falling through to
    /// application resources.
    /// </summary>
    private Style? FindStyle(string key)
    {
        if (this.Resources.TryGetValue(key, out var value))
        {
            return value as Style;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value as Style;
        }

        return null;
    }
}
