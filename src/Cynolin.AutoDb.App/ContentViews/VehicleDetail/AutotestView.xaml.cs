/*
 * Connects the autotest part of the vehicle detail screen to VehicleDetailPageViewModel in code
 * rather than in XAML. Each binding reads a flag, list or width from the view model, mostly from
 * its Autotests object. Visibility flags switch between the loaded-test sections, the empty-state
 * sections and the two sliding panes. MaximumContentWidth caps several layouts to one shared
 * width. A link behavior on the result label opens tapped URLs.
 */
using Cynolin.AutoDb.App.ContentViews.VehicleDetail;
using Cynolin.AutoDb.App.Helper;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Autotest;
using Cynolin.AutoDb.Models.App;
using CommunityToolkit.Maui.Markup;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using static Microsoft.Maui.Controls.Grid;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class AutotestView : ContentView
{
	public AutotestView()
	{
		// This must run first, because it creates the named elements used below, and binding them
		// earlier would dereference null fields.
		InitializeComponent();

		// Details to autotest
		AutotestDetailsSection.Bind(IsVisibleProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.LoadedAutotestVisible);

		// No details to autotest
		EmptyAutotestDetailsSection.Bind(IsVisibleProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.EmptyStateSimilarVisible);
		EmptyAutotestDetailsSection.Bind(MaximumWidthRequestProperty, getter: (VehicleDetailPageViewModel bm) => bm.MaximumContentWidth);

		// This label uses EmptyStateNoSimilarVisible, the counterpart of the flag on the section
		// above. It appears in the case where no similar autotests exist.
		AutotestsEmptySimilarDescriptionLabel.Bind(IsVisibleProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.EmptyStateNoSimilarVisible);
		AutotestsEmptySimilarDescriptionLabel.Bind(MaximumWidthRequestProperty, getter: (VehicleDetailPageViewModel bm) => bm.MaximumContentWidth);

		// Similar autotests list
		SimilarList.Bind(BindableLayout.ItemsSourceProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.SimilarAutotests);
		// The title and the similar list share one flag, so they always show and hide together.
		AutotestsEmptySimilarTitleLabel.Bind(IsVisibleProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.EmptyStateSimilarVisible);
		SimilarList.Bind(IsVisibleProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.EmptyStateSimilarVisible);

		// Show specific autotest
		LoadedAutotestPrimarySection.Bind(IsVisibleProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.LoadedAutotestVisible);
		// Action button for more details about the test
		CynolinTestingLink.Bind(Button.CommandProperty, nameof(VehicleDetailPageViewModel.AutotestWeitereInfosCommand));
		// Urteil description
		TestergebnisSlidingPane.Bind(Border.IsVisibleProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.UrteilVisible);
		// Zielgruppen description
		ZielgruppeSlidingPane.Bind(Border.IsVisibleProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.ZielgruppencheckVisible);
		// These commands are bound by property name instead of a typed getter, and are resolved
		// against the inherited BindingContext.
		TestergebnisButton.Bind(Button.CommandProperty, nameof(VehicleDetailPageViewModel.TestergebnisCommand));
		ZielgruppeButton.Bind(Button.CommandProperty, nameof(VehicleDetailPageViewModel.ZielgruppencheckCommand));
		// Content
		ErgebnisLabel.Bind(IsVisibleProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.TestergebnisVisible);
		ZielgruppeTextLabel.Bind(IsVisibleProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.ZielgruppencheckVisible);

		ErgebnisLabel.Behaviors.Add(new LinkLabelBehavior()
		{
			OpenLinkCommand = new Command<string>((url) =>
			{
				// BindingContext is read and cast when the link is tapped, not at construction, so
				// the current view model is used. A context of another type throws
				// InvalidCastException here.
				Utils.OpenLink(url, ((VehicleDetailPageViewModel)BindingContext).BaureiheArticle);
			})
		});

		// The three grids get the same width cap as the empty-state parts, so the columns line up.
		DetailsLayout.Bind(Grid.MaximumWidthRequestProperty, getter: (VehicleDetailPageViewModel bm) => bm.MaximumContentWidth);
		ZielgruppeSectionGrid.Bind(Grid.MaximumWidthRequestProperty, getter: (VehicleDetailPageViewModel bm) => bm.MaximumContentWidth);
		ManufacturerCheckSectionGrid.Bind(Grid.MaximumWidthRequestProperty, getter: (VehicleDetailPageViewModel bm) => bm.MaximumContentWidth);

		// Noten
		NotenLayout.Bind(BindableLayout.ItemsSourceProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.LoadedAutotest.Noten);
		// The grade list uses the same flag as ErgebnisLabel, so both appear together.
		NotenLayout.Bind(IsVisibleProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.TestergebnisVisible);

		// Zielgruppe
		ZielgruppeBadge.Bind(Badge.TextColorProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.LoadedAutotest.Zielgruppenbewertung.NoteFarbeFamilien);
		// Zahl and Kommentar both receive the whole Zielgruppenbewertung object, not one of its
		// members.
		ZielgruppeBadge.Bind(Badge.ZahlProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.LoadedAutotest.Zielgruppenbewertung);
		ZielgruppeBadge.Bind(Badge.KommentarProperty, getter: (VehicleDetailPageViewModel bm) => bm.Autotests.LoadedAutotest.Zielgruppenbewertung);
	}
}
