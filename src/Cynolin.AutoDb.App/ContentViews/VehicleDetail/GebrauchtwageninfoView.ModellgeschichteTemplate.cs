/*
 * Builds, in code, the view for one model-history entry: a two-row grid whose upper row holds an
 * accordion titled with the entry's formatted date that expands to show its change text, and whose
 * lower row holds a thin separator line. Every binding uses a path with no explicit source, so it
 * resolves against the binding context of the view this grid is placed in.
 */
using Cynolin.AutoDb.App.ContentViews.Base;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Gebrauchtwageninfos;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class GebrauchtwageninfoView : ContentView
{
	private sealed partial class ModellgeschichteTemplate
	{
		internal object LoadDataTemplate()
		{
			// The star row takes all height left over, while the second row is fixed at 2 units,
			// so the separator keeps its thickness however tall the accordion grows.
			var grid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition(GridLength.Star),
					new RowDefinition(new GridLength(2)),
				}
			};

			var accordionView = new AccordionView();
			Grid.SetRow(accordionView, 0);
			accordionView.SetValue(AccordionView.ItemFrameColorProperty, Colors.Transparent);
			accordionView.SetValue(Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new Thickness(0));
			accordionView.SetBinding(AccordionView.DataSourceProperty, nameof(Modellgeschichte.AenderungArt));
			accordionView.SetValue(AccordionView.HeaderBackgroundColorProperty, Colors.Transparent);

			var titleLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Start,
				Padding = new Thickness(0, 16, 0, 12),
				Margin = new Thickness(0),
				VerticalOptions = LayoutOptions.Start,
			};
			// A dynamic resource looks the style up by key at runtime and follows later changes to
			// that resource.
			titleLabel.SetDynamicResource(VisualElement.StyleProperty, "labelL");
			// OneWay keeps the label in step with the date without ever writing back to the model.
			titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(Modellgeschichte.FormattedDisplayDate), BindingMode.OneWay));
			accordionView.SetValue(AccordionView.TitleViewProperty, titleLabel);

			var contentLabel = new Label
			{
				Margin = new Thickness(0, 0, 0, 32),
			};
			contentLabel.SetBinding(Label.TextProperty, nameof(Modellgeschichte.AenderungArt));
			accordionView.SetValue(AccordionView.AccordionContentViewProperty, contentLabel);

			grid.Children.Add(accordionView);

			var separator = new BoxView();
			Grid.SetRow(separator, 1);
			separator.SetDynamicResource(VisualElement.StyleProperty, "BoxViewHorizontalLine");
			grid.Children.Add(separator);

			return grid;
		}
	}
}
