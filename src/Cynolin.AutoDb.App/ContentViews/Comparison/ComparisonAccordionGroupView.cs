/*
 * Builds the comparison accordion in code rather than XAML: an AccordionView takes the whole
 * ComparisonDataGroup as its data source and reads open state and content height from it. A header
 * label shows the group name, and a TechnicalDataGrid displays whatever the accordion exposes as
 * LoadedData.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Cynolin.AutoDb.App.ContentViews.Base;
using Cynolin.AutoDb.App.ContentViews.Comparison;
using Cynolin.AutoDb.Models.App.Comparison;

namespace Cynolin.AutoDb.App.ContentViews.Comparison;

/// <summary>
/// One accordion of technical data on the comparison page; its binding context is the
/// ComparisonDataGroup.
/// </summary>
public class ComparisonAccordionGroupView : ContentView
{
	public ComparisonAccordionGroupView()
	{
		// The cast holds because LoadDataTemplate returns the AccordionView it builds; each
		// instance builds its own tree.
		Content = (View)new DataGroupTemplate().LoadDataTemplate();
	}

	private sealed partial class DataGroupTemplate
	{
		internal object LoadDataTemplate()
		{
			// Needs a running Application whose resources hold every key used below, since a
			// missing key throws when indexed.
			var resources = Application.Current!.Resources;

			var accordionView = new AccordionView();
			// "." passes the entire binding context, not one property.
			accordionView.SetBinding(AccordionView.DataSourceProperty, new Binding("."));
			// SetAppTheme takes the light value first, then the dark one.
			accordionView.SetAppTheme(AccordionView.ItemFrameColorProperty, resources["Gray100"], resources["Gray500"]);
			accordionView.SetAppTheme(AccordionView.HeaderBackgroundColorProperty, resources["White"], resources["DarkBackgroundElevated"]);
			accordionView.SetBinding(AccordionView.IsOpenProperty, new Binding(nameof(ComparisonDataGroup.IsOpen)));
			accordionView.SetBinding(AccordionView.ContentHeightProperty, new Binding(nameof(ComparisonDataGroup.ContentHeight)));

			var titleLabel = new Label
			{
				Style = (Style)resources["labelHeaderS"],
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				Margin = new Thickness(16, 18, 16, 16)
			};
			titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(ComparisonDataGroup.Name)));
			accordionView.SetValue(AccordionView.TitleViewProperty, titleLabel);

			var technicalDataGrid = new TechnicalDataGrid();
			// The source is the accordion itself, not the binding context, so the grid follows the
			// accordion's LoadedData.
			technicalDataGrid.SetBinding(TechnicalDataGrid.TechnicalDataProperty, new Binding("LoadedData", source: accordionView));
			accordionView.SetValue(AccordionView.AccordionContentViewProperty, technicalDataGrid);

			return accordionView;
		}
	}
}
