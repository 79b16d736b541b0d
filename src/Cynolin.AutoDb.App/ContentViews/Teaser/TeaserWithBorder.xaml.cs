using Microsoft.Maui.ApplicationModel;

namespace Cynolin.AutoDb.App.ContentViews.Teaser;

/// <summary>
/// Framed advert: product tag, image, headline with optional subheadline and a text. The whole
/// frame is the link: tapping it opens Url in the browser.
/// </summary>
public partial class TeaserWithBorder
{
	public static readonly BindableProperty HeadlineProperty = BindableProperty.Create(
			nameof(Headline), typeof(string), typeof(TeaserWithBorder));

	/// <summary>
	/// Only this property has a change callback, to keep SubheadlineVisible in sync.
	/// </summary>
	public static readonly BindableProperty SubheadlineProperty = BindableProperty.Create(
			nameof(Subheadline), typeof(string), typeof(TeaserWithBorder), propertyChanged: SubheadlineChanged);

	public static readonly BindableProperty ImageSrcProperty = BindableProperty.Create(
			nameof(ImageSrc), typeof(string), typeof(TeaserWithBorder));

	public static readonly BindableProperty ProductProperty = BindableProperty.Create(
			nameof(Product), typeof(string), typeof(TeaserWithBorder));

	public static readonly BindableProperty TextProperty = BindableProperty.Create(
			nameof(Text), typeof(string), typeof(TeaserWithBorder));

	public static readonly BindableProperty UrlProperty = BindableProperty.Create(
			nameof(Url), typeof(string), typeof(TeaserWithBorder));

	/// <summary>
	/// Caps the frame's width so it lines up with the content around it on wide screens.
	/// </summary>
	public static readonly BindableProperty MaximumContentWidthProperty = BindableProperty.Create(
			nameof(MaximumContentWidth), typeof(double), typeof(TeaserWithBorder), double.PositiveInfinity);

	public TeaserWithBorder()
	{
		InitializeComponent();
	}

	public string Headline
	{
		get { return (string)GetValue(HeadlineProperty); }
		set { SetValue(HeadlineProperty, value); }
	}

	public string Subheadline
	{
		get { return (string)GetValue(SubheadlineProperty); }
		set { SetValue(SubheadlineProperty, value); }
	}

	/// <summary>
	/// Hides the subheadline when it is null or empty.
	/// </summary>
	public bool SubheadlineVisible => !String.IsNullOrEmpty(Subheadline);

	public string ImageSrc
	{
		get { return (string)GetValue(ImageSrcProperty); }
		set { SetValue(ImageSrcProperty, value); }
	}

	public string Product
	{
		get { return (string)GetValue(ProductProperty); }
		set { SetValue(ProductProperty, value); }
	}

	public string Text
	{
		get { return (string)GetValue(TextProperty); }
		set { SetValue(TextProperty, value); }
	}

	public string Url
	{
		get { return (string)GetValue(UrlProperty); }
		set { SetValue(UrlProperty, value); }
	}

	public double MaximumContentWidth
	{
		get { return (double)GetValue(MaximumContentWidthProperty); }
		set { SetValue(MaximumContentWidthProperty, value); }
	}

	private static void SubheadlineChanged(BindableObject bindable, object oldValue, object newValue)
	{
		((TeaserWithBorder)bindable)?.OnPropertyChanged(nameof(SubheadlineVisible));
	}

	private void OpenUrl(object sender, TappedEventArgs e)
	{
		// Like TeaserStandard: Url must be a full address (a missing or relative one throws
		// UriFormatException), and the browser task is not awaited.
		Uri uri = new Uri(Url);
		Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
	}
}
