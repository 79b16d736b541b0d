/*
 * A MAUI view for a chip that shows a title, optional left and right icons, and a selected state.
 * Each icon's visibility is worked out from its source string. When a source property changes, its
 * callback raises a change notice for the matching visibility property so that bindings read it
 * again. IsSelected binds two-way by default.
 */
namespace Cynolin.AutoDb.App.ContentViews.Base;

public partial class ChipView : ContentView
{

	public static readonly BindableProperty TitleProperty =
		BindableProperty.Create("Title", typeof(string), typeof(ChipView), default(string), propertyChanged: null, defaultBindingMode: BindingMode.OneWay, propertyChanging: null);
	public string? Title
	{
		get => (string?)GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	// Bindable Properties

	public static readonly BindableProperty IconSourceLeftProperty =
		BindableProperty.Create("IconSourceLeft", typeof(string), typeof(ChipView), default(string), defaultBindingMode: BindingMode.OneWay,
			propertyChanged: IconSourceLeftChanged);

	public static readonly BindableProperty IconSourceRightProperty =
		BindableProperty.Create("IconSourceRight", typeof(string), typeof(ChipView), default(string), defaultBindingMode: BindingMode.OneWay,
			propertyChanged: IconSourceRightChanged);

	/// <summary>
	/// IconLeftVisible has no stored value, so without this notice any binding to it would keep
	/// showing the old visibility.
	/// </summary>
	private static void IconSourceLeftChanged(BindableObject bindable, object oldValue, object newValue)
	{
		if (bindable != null)
		{
			((ChipView)bindable).OnPropertyChanged(nameof(IconLeftVisible));
		}
	}
	private static void IconSourceRightChanged(BindableObject bindable, object oldValue, object newValue)
	{
		if (bindable != null)
		{
			((ChipView)bindable).OnPropertyChanged(nameof(IconRightVisible));

		}
	}
	public string? IconSourceLeft
	{
		get => (string?)GetValue(IconSourceLeftProperty);
		set => SetValue(IconSourceLeftProperty, value);
	}
	public string? IconSourceRight
	{
		get => (string?)GetValue(IconSourceRightProperty);
		set => SetValue(IconSourceRightProperty, value);
	}
	public bool IconLeftVisible
	{
		// A null or empty source hides the icon; for example, "x.png" gives true.
		get => !string.IsNullOrEmpty(IconSourceLeft);
	}
	public bool IconRightVisible
	{
		get => !string.IsNullOrEmpty(IconSourceRight);
	}

	/// <summary>
	/// Two-way by default, so a selection made on the chip is written back to the bound source.
	/// </summary>
	public static readonly BindableProperty IsSelectedProperty =
		BindableProperty.Create("IsSelected", typeof(bool), typeof(ChipView), false, defaultBindingMode: BindingMode.TwoWay);
	public bool IsSelected
	{
		get => (bool)GetValue(IsSelectedProperty);
		set
		{
			// Bindings call SetValue directly, so the extra notice below runs only when code
			// assigns IsSelected.
			SetValue(IsSelectedProperty, value);
			this.OnPropertyChanged(nameof(IsSelected));
		}
	}


	public ChipView()
	{
		InitializeComponent();
	}

}
