namespace Cynolin.AutoDb.App.ContentViews.Base;

/// <summary>
/// One row of the menu: icon, title and an optional subtitle. The row itself has no action; the
/// host page adds a gesture recognizer to it.
/// </summary>
public partial class MenuEntryView : ContentView
{
	public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(
			nameof(IconSource), typeof(string), typeof(MenuEntryView));

	public static readonly BindableProperty TitleProperty = BindableProperty.Create(
			nameof(Title), typeof(string), typeof(MenuEntryView));

	/// <summary>
	/// Only this property has a change callback, to keep SubtitleVisible in sync.
	/// </summary>
	public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(
			nameof(Subtitle), typeof(string), typeof(MenuEntryView), propertyChanged: SubtitleChanged);

	public MenuEntryView()
	{
		InitializeComponent();
	}

	public string IconSource
	{
		get => (string)GetValue(IconSourceProperty);
		set => SetValue(IconSourceProperty, value);
	}

	public string Title
	{
		get => (string)GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	public string Subtitle
	{
		get => (string)GetValue(SubtitleProperty);
		set => SetValue(SubtitleProperty, value);
	}

	/// <summary>
	/// Hides the second line when Subtitle is null or empty.
	/// </summary>
	public bool SubtitleVisible => !string.IsNullOrEmpty(Subtitle);

	private static void SubtitleChanged(BindableObject bindable, object oldValue, object newValue)
	{
		((MenuEntryView)bindable).OnPropertyChanged(nameof(SubtitleVisible));
	}
}
