/*
 * Backs a teaser view with bindable string properties for a label, image source, headline, button
 * label and button URL. BlueLabelVisible is computed from BlueLabel and has no bindable property
 * of its own. The BlueLabel change callback raises a change notification for it so that bindings
 * re-read it. OpenUrl handles the button event and opens ButtonUrl in a browser.
 */
using Microsoft.Maui.ApplicationModel;

namespace Cynolin.AutoDb.App.ContentViews.Teaser;

public partial class TeaserStandard
{
	/// <summary>
	/// Only this property registers a change callback, because BlueLabelVisible depends on it.
	/// </summary>
	public static readonly BindableProperty BlueLabelProperty = BindableProperty.Create(
			nameof(BlueLabel), typeof(String), typeof(TeaserStandard), propertyChanged: BlueLabelChanged);

	public static readonly BindableProperty ImageSrcProperty = BindableProperty.Create(
			nameof(ImageSrc), typeof(String), typeof(TeaserStandard));

	public static readonly BindableProperty HeadlineProperty = BindableProperty.Create(
			nameof(Headline), typeof(string), typeof(TeaserStandard));

	public static readonly BindableProperty ButtonLabelProperty = BindableProperty.Create(
			nameof(ButtonLabel), typeof(String), typeof(TeaserStandard));

	public static readonly BindableProperty ButtonUrlProperty = BindableProperty.Create(
			nameof(ButtonUrl), typeof(String), typeof(TeaserStandard));

	public TeaserStandard()
	{
		InitializeComponent();
	}

	public string BlueLabel
	{
		get { return (string)GetValue(BlueLabelProperty); }
		set { SetValue(BlueLabelProperty, value); }
	}
	/// <summary>
	/// An empty string gives false, the same as null, so the label hides in both cases.
	/// </summary>
	public bool BlueLabelVisible => !String.IsNullOrEmpty(BlueLabel);
	
	public string ImageSrc
	{
		get { return (string)GetValue(ImageSrcProperty); }
		set { SetValue(ImageSrcProperty, value); }
	}

	public string Headline
	{
		get { return (string)GetValue(HeadlineProperty); }
		set { SetValue(HeadlineProperty, value); }
	}

	public string ButtonLabel
	{
		get { return (string)GetValue(ButtonLabelProperty); }
		set { SetValue(ButtonLabelProperty, value); }
	}

	public string ButtonUrl
	{
		get { return (string)GetValue(ButtonUrlProperty); }
		set { SetValue(ButtonUrlProperty, value); }
	}

	/// <summary>
	/// Without this notification, bindings to BlueLabelVisible would keep their first value after
	/// BlueLabel changes.
	/// </summary>
	private static void BlueLabelChanged(BindableObject bindable, object oldValue, object newValue)
	{
		((TeaserStandard)bindable)?.OnPropertyChanged(nameof(BlueLabelVisible));
	}

	private void OpenUrl(object sender, EventArgs e)
	{
		// ButtonUrl must hold an absolute URI, because the Uri constructor throws on null or
		// relative input.
		Uri uri = new Uri(ButtonUrl);
		Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
	}
}
