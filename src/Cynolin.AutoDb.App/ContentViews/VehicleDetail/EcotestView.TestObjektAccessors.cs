using Microsoft.Extensions.Options;
using Cynolin.AutoDb.App.ViewModels.VehicleDetailPage;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Ecotest;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class EcotestView
{

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetCo2(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// The chain is read once into a local so the null test and the write refer to the same
		// data sheet instance.
		var datenblatt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt?.Datenblatt;
		// A missing view model, eco test, test object or data sheet makes this a silent no-op; the
		// caller gets no signal that the value was discarded.
		if (datenblatt != null)
		{
			datenblatt.TextCo2Ausstoss = value;
		}
	}
	#endregion Methods

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetHersteller(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// This value lives one level deeper, on the data sheet rather than on the test object, so
		// a test object without a Datenblatt drops the write even though test-object fields such
		// as CynolinCo2 would still accept one.
		var datenblatt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt?.Datenblatt;
		if (datenblatt != null)
		{
			datenblatt.HerstellerCo2Ausstoss = value;
		}
	}

	/****************************************************************************/
	/// <summary>
	/// Liefert den Wert des Attributs ( Getter )
	/// </summary>
	private static (string? value, bool success) GetHersteller(VehicleDetailPageViewModel? vehicleDetailPageViewModel)
	{
		// The check must reach Datenblatt, not just TestObjekt, because the return below
		// dereferences every link of the chain without null propagation.
		if (vehicleDetailPageViewModel?.BaureiheEcoTest?.TestObjekt?.Datenblatt != null)
		{
			return (vehicleDetailPageViewModel.BaureiheEcoTest.TestObjekt.Datenblatt
					.HerstellerCo2Ausstoss, true);
		}
		// default yields (null, false), so callers can tell a missing data sheet apart from a data
		// sheet whose HerstellerCo2Ausstoss is itself null, which comes back as (null, true).
		return default;
	}
	#endregion Methods

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetCynolinCo2(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// Pollutant values are stored as strings on the test object itself, so any text, including
		// an empty string, is written through unchanged without parsing or range checks.
		var testObjekt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt;
		// With no test object loaded, the value is dropped without error.
		if (testObjekt != null)
		{
			testObjekt.CynolinCo2 = value;
		}
	}

	/****************************************************************************/
	/// <summary>
	/// Liefert den Wert des Attributs ( Getter )
	/// </summary>
	private static (string? value, bool success) GetCynolinCo2(VehicleDetailPageViewModel? vehicleDetailPageViewModel)
	{
		// Only the test object has to exist here; the data sheet may be null without affecting
		// this getter.
		if (vehicleDetailPageViewModel?.BaureiheEcoTest?.TestObjekt != null)
		{
			return (vehicleDetailPageViewModel.BaureiheEcoTest.TestObjekt.CynolinCo2, true);
		}
		// Returns (null, false) when any link up to the test object is missing.
		return default;
	}
	#endregion Methods

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetHc(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// Writes to the test object directly, so this works even when no data sheet is attached.
		var testObjekt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt;
		if (testObjekt != null)
		{
			testObjekt.CynolinHc = value;
		}
	}

	/****************************************************************************/
	/// <summary>
	/// Liefert den Wert des Attributs ( Getter )
	/// </summary>
	private static (string? value, bool success) GetHc(VehicleDetailPageViewModel? vehicleDetailPageViewModel)
	{
		// A success of true only means the test object exists; the returned string may still be
		// null or empty.
		if (vehicleDetailPageViewModel?.BaureiheEcoTest?.TestObjekt != null)
		{
			return (vehicleDetailPageViewModel.BaureiheEcoTest.TestObjekt.CynolinHc, true);
		}

		return default;
	}
	#endregion Methods

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetCo(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// Same no-op rule as the other test-object setters: a null link anywhere in the chain
		// discards the value.
		var testObjekt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt;
		if (testObjekt != null)
		{
			testObjekt.CynolinCo = value;
		}
	}

	/****************************************************************************/
	/// <summary>
	/// Liefert den Wert des Attributs ( Getter )
	/// </summary>
	private static (string? value, bool success) GetCo(VehicleDetailPageViewModel? vehicleDetailPageViewModel)
	{
		// Unlike the data sheet getters, this path does not require Datenblatt.
		if (vehicleDetailPageViewModel?.BaureiheEcoTest?.TestObjekt != null)
		{
			return (vehicleDetailPageViewModel.BaureiheEcoTest.TestObjekt.CynolinCo, true);
		}

		return default;
	}
	#endregion Methods

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetNox(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// The value is stored verbatim as text; no unit or number format is applied.
		var testObjekt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt;
		if (testObjekt != null)
		{
			testObjekt.CynolinNox = value;
		}
	}

	/****************************************************************************/
	/// <summary>
	/// Liefert den Wert des Attributs ( Getter )
	/// </summary>
	private static (string? value, bool success) GetNox(VehicleDetailPageViewModel? vehicleDetailPageViewModel)
	{
		// (null, false) on a missing test object, (value, true) otherwise.
		if (vehicleDetailPageViewModel?.BaureiheEcoTest?.TestObjekt != null)
		{
			return (vehicleDetailPageViewModel.BaureiheEcoTest.TestObjekt.CynolinNox, true);
		}
		return default;
	}
	#endregion Methods

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetPartikelanzahl(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// The particle value is kept in CynolinPm, while SetPn below fills the separate
		// CynolinPn field.
		var testObjekt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt;
		if (testObjekt != null)
		{
			testObjekt.CynolinPm = value;
		}
	}

	/****************************************************************************/
	/// <summary>
	/// Liefert den Wert des Attributs ( Getter )
	/// </summary>
	private static (string? value, bool success) GetPartikelanzahl(
		VehicleDetailPageViewModel? vehicleDetailPageViewModel)
	{
		// Reads CynolinPm, the same field SetPartikelanzahl writes, so the two stay a matched
		// pair.
		if (vehicleDetailPageViewModel?.BaureiheEcoTest?.TestObjekt != null)
		{
			return (vehicleDetailPageViewModel.BaureiheEcoTest.TestObjekt.CynolinPm, true);
		}

		return default;
	}
	#endregion Methods

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetPn(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// Writes CynolinPn, which is distinct from the CynolinPm field above.
		var testObjekt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt;
		if (testObjekt != null)
		{
			testObjekt.CynolinPn = value;
		}
	}

	/****************************************************************************/
	/// <summary>
	/// Liefert den Wert des Attributs ( Getter )
	/// </summary>
	private static (string? value, bool success) GetPn(VehicleDetailPageViewModel? vehicleDetailPageViewModel)
	{
		if (vehicleDetailPageViewModel?.BaureiheEcoTest?.TestObjekt != null)
		{
			return (vehicleDetailPageViewModel.BaureiheEcoTest.TestObjekt.CynolinPn, true);
		}

		return default;
	}
	#endregion Methods

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetPs(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// Power is stored in Leistung on the test object as unparsed text.
		var testObjekt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt;
		if (testObjekt != null)
		{
			testObjekt.Leistung = value;
		}
	}

	/****************************************************************************/
	/// <summary>
	/// Liefert den Wert des Attributs ( Getter )
	/// </summary>
	private static (string? value, bool success) GetPs(VehicleDetailPageViewModel? vehicleDetailPageViewModel)
	{
		// The getter pairs with SetPs through the Leistung field.
		if (vehicleDetailPageViewModel?.BaureiheEcoTest?.TestObjekt != null)
		{
			return (vehicleDetailPageViewModel.BaureiheEcoTest.TestObjekt.Leistung, true);
		}

		return default;
	}
	#endregion Methods

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetCcm(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// Engine size goes into Hubraum on the test object.
		var testObjekt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt;
		if (testObjekt != null)
		{
			testObjekt.Hubraum = value;
		}
	}

	/****************************************************************************/
	/// <summary>
	/// Liefert den Wert des Attributs ( Getter )
	/// </summary>
	private static (string? value, bool success) GetCcm(VehicleDetailPageViewModel? vehicleDetailPageViewModel)
	{
		// Returns the raw Hubraum string; success only reflects that the test object is present.
		if (vehicleDetailPageViewModel?.BaureiheEcoTest?.TestObjekt != null)
		{
			return (vehicleDetailPageViewModel.BaureiheEcoTest.TestObjekt.Hubraum, true);
		}
		return default;
	}
	#endregion Methods

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetSteuerklasse(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// The tax class sits on the data sheet, so it needs the full chain down to Datenblatt
		// before anything is stored.
		var datenblatt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt?.Datenblatt;
		if (datenblatt != null)
		{
			datenblatt.Steuerklasse = value;
		}
	}

	/****************************************************************************/
	/// <summary>
	/// Liefert den Wert des Attributs ( Getter )
	/// </summary>
	private static (string? value, bool success) GetSteuerklasse(VehicleDetailPageViewModel? vehicleDetailPageViewModel)
	{
		// The whole chain through Datenblatt is verified before the read below.
		if (vehicleDetailPageViewModel?.BaureiheEcoTest?.TestObjekt?.Datenblatt != null)
		{
			return (vehicleDetailPageViewModel?.BaureiheEcoTest.TestObjekt
					.Datenblatt.Steuerklasse, true);
		}

		return default;
	}
	#endregion Methods

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetAntrieb(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// The drive type is stored in Motorart on the test object.
		var testObjekt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt;
		if (testObjekt != null)
		{
			testObjekt.Motorart = value;
		}
	}

	/****************************************************************************/
	/// <summary>
	/// Liefert den Wert des Attributs ( Getter )
	/// </summary>
	private static (string? value, bool success) GetAntrieb(VehicleDetailPageViewModel? vehicleDetailPageViewModel)
	{
		// Only TestObjekt is required for this read.
		if (vehicleDetailPageViewModel?.BaureiheEcoTest?.TestObjekt != null)
		{
			return (vehicleDetailPageViewModel.BaureiheEcoTest.TestObjekt.Motorart, true);
		}

		return default;
	}
	#endregion Methods

	#region Static Methods

	/****************************************************************************/
	/// <summary>
	/// Setzen des Wertes des Attributs ( Setter )
	/// </summary>
	/// <param name="vehicleDetailPageViewmodel">Angabe des ViewModels</param>
	/// <param name="value">Zu setzender Wert</param>
	private static void SetNm(VehicleDetailPageViewModel? vehicleDetailPageViewmodel, string value)
	{
		// Torque is a data sheet field, so a test object without Datenblatt ignores the value.
		var datenblatt = vehicleDetailPageViewmodel?.BaureiheEcoTest?.TestObjekt?.Datenblatt;
		if (datenblatt != null)
		{
			datenblatt.Drehmoment = value;
		}
	}

	/****************************************************************************/
	/// <summary>
	/// Liefert den Wert des Attributs ( Getter )
	/// </summary>
	private static (string? value, bool success) GetNm(VehicleDetailPageViewModel? vehicleDetailPageViewModel)
	{
		// Requires the data sheet as well as the test object; otherwise (null, false) comes back.
		if (vehicleDetailPageViewModel?.BaureiheEcoTest?.TestObjekt?.Datenblatt != null)
		{
			return (vehicleDetailPageViewModel.BaureiheEcoTest.TestObjekt.Datenblatt.Drehmoment, true);
		}
		return default;
	}
	#endregion Methods
}
