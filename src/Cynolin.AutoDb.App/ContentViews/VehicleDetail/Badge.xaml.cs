using System.Globalization;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Autotest;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

/// <summary>
/// Grade badge of the target-group check: the family grade as a number in its grade colour, and
/// beside it the grade in words. Zahl and Kommentar both take the whole Zielgruppenbewertung and
/// read its Familien grade; without a grade both stay empty.
/// </summary>
public partial class Badge : ContentView
{
	private static readonly CultureInfo Deutsch = CultureInfo.GetCultureInfo("de-DE");

	public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
			nameof(TextColor), typeof(Color), typeof(Badge), Colors.White);

	public static readonly BindableProperty ZahlProperty = BindableProperty.Create(
			nameof(Zahl), typeof(Zielgruppenbewertung), typeof(Badge),
			propertyChanged: (bindable, _, _) => ((Badge)bindable).OnPropertyChanged(nameof(ZahlText)));

	public static readonly BindableProperty KommentarProperty = BindableProperty.Create(
			nameof(Kommentar), typeof(Zielgruppenbewertung), typeof(Badge),
			propertyChanged: (bindable, _, _) => ((Badge)bindable).OnPropertyChanged(nameof(KommentarText)));

	public Badge()
	{
		InitializeComponent();
	}

	public Color TextColor
	{
		get => (Color)GetValue(TextColorProperty);
		set => SetValue(TextColorProperty, value);
	}

	public Zielgruppenbewertung Zahl
	{
		get => (Zielgruppenbewertung)GetValue(ZahlProperty);
		set => SetValue(ZahlProperty, value);
	}

	public Zielgruppenbewertung Kommentar
	{
		get => (Zielgruppenbewertung)GetValue(KommentarProperty);
		set => SetValue(KommentarProperty, value);
	}

	/// <summary>
	/// One decimal with a comma, e.g. 2.1 gives "2,1".
	/// </summary>
	public string ZahlText => Zahl?.Familien?.ToString("0.0", Deutsch) ?? string.Empty;

	/// <summary>
	/// Same bounds as the grade colours (UiHelper.GetGradeColor), each exclusive: below 1.8
	/// "sehr gut", below 2.7 "gut", below 3.9 "befriedigend", below 4.5 "ausreichend", else
	/// "mangelhaft".
	/// </summary>
	public string KommentarText
	{
		get
		{
			var note = Kommentar?.Familien;
			if (!note.HasValue)
			{
				return string.Empty;
			}

			if (note < 1.8) return "sehr gut";
			if (note < 2.7) return "gut";
			if (note < 3.9) return "befriedigend";
			if (note < 4.5) return "ausreichend";
			return "mangelhaft";
		}
	}
}
