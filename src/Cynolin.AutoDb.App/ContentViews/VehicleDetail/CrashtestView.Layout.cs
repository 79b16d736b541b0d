/*
 * Builds the crash test section of the vehicle detail page entirely in code: a header with the
 * Euro NCAP logo and the bound star rating, a list of test results, a conditional conclusion block
 * with a tappable read-more row, and an image carousel with dot indicators. Almost every binding
 * resolves against this view's BindingContext. The only exception is the carousel's size, which is
 * taken from the enclosing VehicleDetailPageViewModel. Colors and styles come from
 * application-level resources through GetResource, so missing keys yield null values rather than
 * exceptions.
 */
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Crashtest;
using CommunityToolkit.Maui.Behaviors;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail
{
	public partial class CrashtestView : ContentView
	{
		/// <summary>
		/// Held as a field because the same instance is attached to the carousel as its
		/// IndicatorView and also placed in the stack below it, so the dots track the current
		/// image.
		/// </summary>
		private IndicatorView indicatorView;

		/// <summary>
		/// Builds the visible content in code; the XAML part of the view only holds the image
		/// template resource, so this runs after InitializeComponent.
		/// </summary>
		private void BuildContent()
		{
			indicatorView = new IndicatorView
			{
				StyleId = "indicatorView",
				HorizontalOptions = LayoutOptions.Center
			};
			// SetAppThemeColor takes the light-theme value first and the dark-theme value second,
			// so the dots are light gray on light backgrounds and the selected dot is near-black
			// there.
			indicatorView.SetAppThemeColor(IndicatorView.IndicatorColorProperty, GetResource<Color>("Gray200"), GetResource<Color>("Gray500"));
			indicatorView.SetAppThemeColor(IndicatorView.SelectedIndicatorColorProperty, GetResource<Color>("Gray900"), GetResource<Color>("Gray100"));

			var stack = new VerticalStackLayout
			{
				Spacing = 15,
				Padding = new Thickness(15, 15),
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			// Two fixed rows (30 and 20 units) separated by 15 units; the 60-unit right column
			// holds the logo in row 0 and the rating image in row 1.
			var headerGrid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition(new GridLength(30)),
					new RowDefinition(new GridLength(20))
				},
				ColumnDefinitions =
				{
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(new GridLength(60))
				},
				RowSpacing = 15
			};

			var resultLabel = new Label
			{
				Text = "Testergebnis",
				Style = GetResource<Style>("labelHeaderS")
			};
			Grid.SetRow(resultLabel, 0);
			Grid.SetColumn(resultLabel, 0);
			headerGrid.Children.Add(resultLabel);

			var logoImage = new Image
			{
				Source = ImageSource.FromFile("logo_euro_ncap"),
				BackgroundColor = GetResource<Color>("White")
			};
			Grid.SetRow(logoImage, 0);
			Grid.SetColumn(logoImage, 1);
			headerGrid.Children.Add(logoImage);

			var overallLabel = new Label
			{
				VerticalTextAlignment = TextAlignment.Center,
				Text = "Gesamtbewertung",
				Style = GetResource<Style>("labelHeaderS")
			};
			Grid.SetRow(overallLabel, 1);
			Grid.SetColumn(overallLabel, 0);
			headerGrid.Children.Add(overallLabel);

			var ratingImage = new Image
			{
				HeightRequest = 80,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(ratingImage, 1);
			Grid.SetColumn(ratingImage, 1);
			// The path is resolved against the view's BindingContext, so the rating image changes
			// whenever Fahrzeug.Crashtest.RatingStarImageUrl is raised.
			ratingImage.SetBinding(Image.SourceProperty, "Fahrzeug.Crashtest.RatingStarImageUrl");
			var ratingTint = new IconTintColorBehavior();
			ratingTint.SetAppThemeColor(IconTintColorBehavior.TintColorProperty, GetResource<Color>("Black"), GetResource<Color>("White"));
			ratingImage.Behaviors.Add(ratingTint);
			headerGrid.Children.Add(ratingImage);

			stack.Children.Add(headerGrid);

			var resultList = new ListView
			{
				HorizontalOptions = LayoutOptions.Start
			};
			resultList.SetBinding(ListView.ItemsSourceProperty, "Crashtest");
			resultList.SetBinding(VisualElement.MaximumWidthRequestProperty, "MaximumContentWidth");
			resultList.ItemTemplate = CreateErgebnisItemTemplate();
			stack.Children.Add(resultList);

			// A horizontal margin of -20 pulls the spacer 20 units outward on each side, past the
			// stack's 15-unit padding, so it spans wider than the content.
			var fazitSpacer = new Border
			{
				Style = GetResource<Style>("BorderSpacer"),
				Margin = new Thickness(-20, 0)
			};
			// The spacer, the header and the text all bind to Fazit.ShowFazit, so the conclusion
			// block appears or disappears as one unit.
			fazitSpacer.SetBinding(VisualElement.IsVisibleProperty, "Fazit.ShowFazit");
			stack.Children.Add(fazitSpacer);

			var fazitHeader = new Label
			{
				Text = "Fazit",
				Style = GetResource<Style>("labelHeaderS")
			};
			fazitHeader.SetBinding(VisualElement.IsVisibleProperty, "Fazit.ShowFazit");
			stack.Children.Add(fazitHeader);

			var fazitText = new Label();
			fazitText.SetBinding(Label.TextProperty, "Fazit.FazitDynamic");
			fazitText.SetBinding(VisualElement.IsVisibleProperty, "Fazit.ShowFazit");
			fazitText.SetBinding(VisualElement.MaximumWidthRequestProperty, "MaximumContentWidth");
			stack.Children.Add(fazitText);

			var readMoreGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition(new GridLength(20)),
					new ColumnDefinition(GridLength.Star)
				}
			};
			Grid.SetRow(readMoreGrid, 0);
			readMoreGrid.SetBinding(VisualElement.IsVisibleProperty, "Fazit.ShowMehrLesen");
			readMoreGrid.SetBinding(VisualElement.MaximumWidthRequestProperty, "MaximumContentWidth");
			// Attaching the recognizer to the grid makes a tap on either the icon or the label run
			// FazitMehrlesenCommand.
			var readMoreTap = new TapGestureRecognizer();
			readMoreTap.SetBinding(TapGestureRecognizer.CommandProperty, "FazitMehrlesenCommand");
			readMoreGrid.GestureRecognizers.Add(readMoreTap);

			var readMoreIcon = new Image();
			Grid.SetColumn(readMoreIcon, 0);
			readMoreIcon.SetBinding(Image.SourceProperty, "Fazit.MehrLesenIcon");
			var readMoreTint = new IconTintColorBehavior();
			readMoreTint.SetAppThemeColor(IconTintColorBehavior.TintColorProperty, GetResource<Color>("Black"), GetResource<Color>("White"));
			readMoreIcon.Behaviors.Add(readMoreTint);
			readMoreGrid.Children.Add(readMoreIcon);

			var readMoreLabel = new Label
			{
				Margin = new Thickness(10, 0, 10, 0),
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetColumn(readMoreLabel, 1);
			readMoreLabel.SetBinding(Label.TextProperty, "Fazit.MehrLesenName");
			readMoreGrid.Children.Add(readMoreLabel);

			stack.Children.Add(readMoreGrid);

			var imageSpacer = new Border
			{
				Style = GetResource<Style>("BorderSpacer"),
				Margin = new Thickness(-20, 0)
			};
			stack.Children.Add(imageSpacer);

			var imageCarousel = new CarouselView
			{
				IndicatorView = indicatorView,
				VerticalScrollBarVisibility = ScrollBarVisibility.Never,
				HorizontalScrollBarVisibility = ScrollBarVisibility.Never
			};
			imageCarousel.SetBinding(ItemsView.ItemsSourceProperty, "Fahrzeug.Crashtest.WeitereBilder");
			// FindAncestorBindingContext walks up the visual tree to the first ancestor whose
			// BindingContext is a VehicleDetailPageViewModel. The width therefore follows that
			// page-level model even though the carousel's items come from this view's own context.
			imageCarousel.SetBinding(VisualElement.WidthRequestProperty, new Binding("VehicleImgWidth",
				source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(VehicleDetailPageViewModel))));
			imageCarousel.SetBinding(VisualElement.HeightRequestProperty, new Binding("VehicleImgHeight",
				source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(VehicleDetailPageViewModel))));
			// Unlike GetResource, this indexer reads the view's own dictionary and throws if
			// "imageTemplate" has not been loaded.
			imageCarousel.ItemTemplate = (DataTemplate)Resources["imageTemplate"];
			stack.Children.Add(imageCarousel);

			stack.Children.Add(indicatorView);

			// Assigning Content replaces any previous tree, so calling BuildContent again rebuilds
			// every element and binding.
			Content = stack;
		}

		/// <summary>
		/// Looks only in Application.Current.Resources. If there is no current application or the
		/// key is absent, it returns default(T), for example null for Color or Style. If the stored
		/// value is of another type, the cast throws.
		/// </summary>
		private static T GetResource<T>(string key)
		{
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
			{
				return (T)value;
			}
			return default;
		}
	}
}
