/*
 * Hosts a grid-shaped collection whose column count follows ElementsPerRow. Four of the bindable
 * properties are plain stores for the host's values. ElementsPerRow is also acted on in code: its
 * change callback writes the value into the Span of the Collection's GridItemsLayout. The callback
 * runs only when the value changes, so the default of 1 never reaches it, and the span stays as
 * the layout defines it until a host sets another value.
 */
using System.Collections;

namespace Cynolin.AutoDb.App.ContentViews.Base;

/// <summary>
/// A vertically scrolling grid of items, ElementsPerRow side by side, in a list of fixed height.
/// </summary>
public partial class CollectionContentView : ContentView
{
	public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(
			nameof(ItemSource), typeof(IEnumerable), typeof(CollectionContentView));

	public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
			nameof(ItemTemplate), typeof(DataTemplate), typeof(CollectionContentView));

	public static readonly BindableProperty CollectionHeightProperty = BindableProperty.Create(
			nameof(CollectionHeight), typeof(double), typeof(CollectionContentView), -1d);

	public static readonly BindableProperty CollectionVisibleProperty = BindableProperty.Create(
			nameof(CollectionVisible), typeof(bool), typeof(CollectionContentView), true);

	/// <summary>
	/// Values below 1 are kept but lay out one item per row, since a grid needs at least one column.
	/// </summary>
	public static readonly BindableProperty ElementsPerRowProperty = BindableProperty.Create(
			nameof(ElementsPerRow), typeof(int), typeof(CollectionContentView), 1, propertyChanged: ElementsPerRowChanged);

	public CollectionContentView()
	{
		// Creates Collection, which ElementsPerRowChanged casts and writes into; a host can set
		// ElementsPerRow only after this has run.
		InitializeComponent();
	}

	public IEnumerable ItemSource
	{
		get => (IEnumerable)GetValue(ItemSourceProperty);
		set => SetValue(ItemSourceProperty, value);
	}

	public DataTemplate ItemTemplate
	{
		get => (DataTemplate)GetValue(ItemTemplateProperty);
		set => SetValue(ItemTemplateProperty, value);
	}

	public double CollectionHeight
	{
		get => (double)GetValue(CollectionHeightProperty);
		set => SetValue(CollectionHeightProperty, value);
	}

	public bool CollectionVisible
	{
		get => (bool)GetValue(CollectionVisibleProperty);
		set => SetValue(CollectionVisibleProperty, value);
	}

	public int ElementsPerRow
	{
		get => (int)GetValue(ElementsPerRowProperty);
		set => SetValue(ElementsPerRowProperty, value);
	}

	/// <summary>
	/// Values below 1 become a span of 1: 3 gives three columns, while 0 or -2 give one. The cast
	/// throws if Collection's ItemsLayout is not a GridItemsLayout.
	/// </summary>
	private static void ElementsPerRowChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var view = (CollectionContentView)bindable;
		((GridItemsLayout)view.Collection.ItemsLayout).Span = Math.Max(1, (int)newValue);
	}
}
