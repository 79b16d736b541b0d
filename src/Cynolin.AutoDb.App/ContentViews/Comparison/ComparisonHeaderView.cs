/*
 * Builds a parked car's card in code: the constructor asks a nested template class for a view tree
 * and makes it the view's Content. The tree is a fixed-height grid holding a styled frame whose
 * background follows the car's color. Inside the frame, a three-row grid holds a delete icon, a
 * preview image button and a name label. Car data and commands bind through the inherited binding
 * context, while widths bind to ColumnWidth on the nearest ancestor whose binding context is a
 * ComparisonPageViewModel. Styles and colors come from application resources by key.
 */
using Cynolin.AutoDb.App.ViewModels.ComparisonPage;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.App.ContentViews.Comparison;

#nullable disable
/// <summary>
/// Card of one parked car at the top of the comparison page; its binding context is the car's
/// ParkedCarViewModel.
/// </summary>
public class ComparisonHeaderView : ContentView
{
    public ComparisonHeaderView()
    {
        // LoadDataTemplate returns object, but the tree it builds always has a Grid at its root,
        // so the cast to View succeeds.
        Content = (View)new ParkedCarTemplate().LoadDataTemplate();
    }

    private sealed class ParkedCarTemplate
    {
        internal object LoadDataTemplate()
        {
            var root = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(new RowDefinition(new GridLength(230.0)))
            };
            // The width comes from the page view model, so every card is as wide as one column of
            // the comparison screen.
            root.SetBinding(VisualElement.WidthRequestProperty, CreatePageBinding("ColumnWidth"));

            var frame = new Frame();
            frame.SetValue(Grid.RowProperty, 0);
            frame.Style = FindResource("FrameRect") as Style;
            frame.Margin = new Thickness(0.0, 0.0, -1.0, 0.0);
            // The path starts at Fahrzeug on the card's own binding context, so the frame's
            // background follows that car's current color setting.
            frame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Fahrzeug.ColorSettings.CurrentColor"));

            var content = new Grid
            {
                Padding = new Thickness(16.0),
                HeightRequest = 230.0
            };
            content.SetBinding(VisualElement.WidthRequestProperty, CreatePageBinding("ColumnWidth"));
            // The rows stack top to bottom: 36 units for the delete icon, 87 for the preview
            // button (matching its height request) and 87 for the name label.
            content.RowDefinitions.Add(new RowDefinition(new GridLength(36.0)));
            content.RowDefinitions.Add(new RowDefinition(new GridLength(87.0)));
            content.RowDefinitions.Add(new RowDefinition(new GridLength(87.0)));

            var deleteImage = new Image
            {
                Source = ImageSource.FromFile("delete"),
                WidthRequest = 24.0,
                HeightRequest = 24.0,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End
            };
            deleteImage.SetValue(Grid.RowProperty, 0);

            var deleteTap = new TapGestureRecognizer();
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DeleteParkedCommand"));
            // The delete command receives the same Fahrzeug object that the card's other bindings
            // read.
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Fahrzeug"));
            deleteImage.GestureRecognizers.Add(deleteTap);

            var tint = new IconTintColorBehavior();
            // In the light theme the icon is tinted with the "Black" resource and in the dark
            // theme with "White". If a key is missing, the value is null.
            tint.SetAppThemeColor(IconTintColorBehavior.TintColorProperty,
                                  FindResource("Black") as Color,
                                  FindResource("White") as Color);
            deleteImage.Behaviors.Add(tint);
            content.Children.Add(deleteImage);

            var previewButton = new ImageButton
            {
                Margin = new Thickness(0.0),
                CornerRadius = 8,
                WidthRequest = 156.0,
                HeightRequest = 87.0
            };
            previewButton.SetValue(Grid.RowProperty, 1);
            previewButton.SetBinding(ImageButton.SourceProperty, new Binding("Fahrzeug.Assets.ImageUrlPreview"));
            // Tapping the preview passes Fahrzeug to ShowParkedCommand, just as the delete icon
            // does for DeleteParkedCommand.
            previewButton.SetBinding(ImageButton.CommandProperty, new Binding("ShowParkedCommand"));
            previewButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("Fahrzeug"));
            content.Children.Add(previewButton);

            var nameLabel = new Label();
            nameLabel.SetValue(Grid.RowProperty, 2);
            nameLabel.SetBinding(Label.TextProperty, new Binding("Fahrzeug.Details.Eckdaten.Fahrzeug"));
            nameLabel.Style = FindResource("labelHeaderSlabXS") as Style;
            nameLabel.SetBinding(VisualElement.WidthRequestProperty, CreatePageBinding("ColumnWidth"));
            nameLabel.Padding = new Thickness(16.0, 12.0, 16.0, 20.0);
            nameLabel.HorizontalTextAlignment = TextAlignment.Start;
            content.Children.Add(nameLabel);

            frame.Content = content;
            root.Children.Add(frame);
            return root;
        }

        /// <summary>
        /// The FindAncestorBindingContext mode walks up the visual tree to the first ancestor whose
        /// BindingContext is a ComparisonPageViewModel and resolves the path there, not on the
        /// car's view model.
        /// </summary>
        private static Binding CreatePageBinding(string path)
        {
            return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ComparisonPageViewModel)));
        }

        /// <summary>
        /// Returns null when there is no running application or the key is absent. Callers apply
        /// "as", so a value of the wrong type also ends up null.
        /// </summary>
        private static object FindResource(string key)
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
                return value;
            return null;
        }
    }
}
