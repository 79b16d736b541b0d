namespace Cynolin.AutoDb.App.ContentViews.Base;

/// <summary>
/// Shown in place of a list that has nothing to show: an icon, the title and, if ShowButton is
/// set, a button labelled ActionText.
/// </summary>
public partial class EmptyStateView : ContentView
{
	public static readonly BindableProperty TitleProperty = BindableProperty.Create(
			nameof(Title), typeof(string), typeof(EmptyStateView));

	public static readonly BindableProperty ActionTextProperty = BindableProperty.Create(
			nameof(ActionText), typeof(string), typeof(EmptyStateView));

	/// <summary>
	/// False by default, so the button only shows when a host asks for it.
	/// </summary>
	public static readonly BindableProperty ShowButtonProperty = BindableProperty.Create(
			nameof(ShowButton), typeof(bool), typeof(EmptyStateView), false);

	public EmptyStateView()
	{
		InitializeComponent();
	}

	public string Title
	{
		get => (string)GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	public string ActionText
	{
		get => (string)GetValue(ActionTextProperty);
		set => SetValue(ActionTextProperty, value);
	}

	public bool ShowButton
	{
		get => (bool)GetValue(ShowButtonProperty);
		set => SetValue(ShowButtonProperty, value);
	}
}
