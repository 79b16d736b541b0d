namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

/// <summary>
/// Estimates the real electric range from the manufacturer's WLTP range: the user picks the outside
/// temperature and the speed driven, and each choice scales the WLTP range by a factor taken from
/// practical experience (cold and high speed cost range, mild weather and slow driving less).
/// Temperature moves in steps of 10 °C from -20 to 40, speed in steps of 10 km/h from 50 to 150.
/// </summary>
public partial class Reichweitenrechner : ContentView
{
	private const int Schrittweite = 10;

	/// <summary>
	/// Share of the WLTP range left at the given outside temperature in °C.
	/// </summary>
	private static readonly Dictionary<int, double> TemperaturFaktoren = new()
	{
		{ -20, 0.55 }, { -10, 0.65 }, { 0, 0.75 }, { 10, 0.85 }, { 20, 1.0 }, { 30, 0.95 }, { 40, 0.85 }
	};

	/// <summary>
	/// Share of the WLTP range left at the given constant speed in km/h.
	/// </summary>
	private static readonly Dictionary<int, double> GeschwindigkeitFaktoren = new()
	{
		{ 50, 1.1 }, { 60, 1.05 }, { 70, 1.0 }, { 80, 0.93 }, { 90, 0.86 }, { 100, 0.79 },
		{ 110, 0.72 }, { 120, 0.66 }, { 130, 0.6 }, { 140, 0.55 }, { 150, 0.5 }
	};

	public static readonly BindableProperty ReichweiteWLTPProperty = BindableProperty.Create(
			nameof(ReichweiteWLTP), typeof(int), typeof(Reichweitenrechner), 0, propertyChanged: EingabeChanged);

	/// <summary>
	/// Start value from the host; afterwards the slider writes the chosen temperature here.
	/// </summary>
	public static readonly BindableProperty SelectedMinTempProperty = BindableProperty.Create(
			nameof(SelectedMinTemp), typeof(int), typeof(Reichweitenrechner), 20, propertyChanged: EingabeChanged);

	public static readonly BindableProperty SelectedMinSpeedProperty = BindableProperty.Create(
			nameof(SelectedMinSpeed), typeof(int), typeof(Reichweitenrechner), 70, propertyChanged: EingabeChanged);

	public Reichweitenrechner()
	{
		InitializeComponent();

		// Subscribed after InitializeComponent, so setting the slider bounds in the XAML does not
		// overwrite the selected values.
		TemperaturSlider.ValueChanged += TemperaturSlider_ValueChanged;
		GeschwindigkeitSlider.ValueChanged += GeschwindigkeitSlider_ValueChanged;
	}

	public int ReichweiteWLTP
	{
		get => (int)GetValue(ReichweiteWLTPProperty);
		set => SetValue(ReichweiteWLTPProperty, value);
	}

	public int SelectedMinTemp
	{
		get => (int)GetValue(SelectedMinTempProperty);
		set => SetValue(SelectedMinTempProperty, value);
	}

	public int SelectedMinSpeed
	{
		get => (int)GetValue(SelectedMinSpeedProperty);
		set => SetValue(SelectedMinSpeedProperty, value);
	}

	/// <summary>
	/// Rounded to whole km. Example: 400 km WLTP at 10 °C and 90 km/h gives
	/// 400 × 0.85 × 0.86 = 292 km.
	/// </summary>
	public int Reichweite =>
		(int)Math.Round(ReichweiteWLTP
		                * TemperaturFaktoren[AufStufe(SelectedMinTemp, TemperaturFaktoren)]
		                * GeschwindigkeitFaktoren[AufStufe(SelectedMinSpeed, GeschwindigkeitFaktoren)]);

	/// <summary>
	/// Puts both sliders on the selected values. The host calls this once the values from its XAML
	/// and bindings are set, since the sliders are built before them.
	/// </summary>
	public void InitializeSliders()
	{
		TemperaturSlider.Value = AufStufe(SelectedMinTemp, TemperaturFaktoren);
		GeschwindigkeitSlider.Value = AufStufe(SelectedMinSpeed, GeschwindigkeitFaktoren);
	}

	/// <summary>
	/// Clamps the value to the range of the table and rounds it to the nearest step, e.g. 87 → 90,
	/// so the result is always a key of the table.
	/// </summary>
	private static int AufStufe(double wert, Dictionary<int, double> faktoren)
	{
		var begrenzt = Math.Clamp(wert, faktoren.Keys.Min(), faktoren.Keys.Max());
		return (int)Math.Round(begrenzt / Schrittweite, MidpointRounding.AwayFromZero) * Schrittweite;
	}

	private void TemperaturSlider_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		SelectedMinTemp = AufStufe(e.NewValue, TemperaturFaktoren);
		// Snaps the thumb onto the step; the repeated event then finds the value unchanged.
		TemperaturSlider.Value = SelectedMinTemp;
	}

	private void GeschwindigkeitSlider_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		SelectedMinSpeed = AufStufe(e.NewValue, GeschwindigkeitFaktoren);
		GeschwindigkeitSlider.Value = SelectedMinSpeed;
	}

	private static void EingabeChanged(BindableObject bindable, object oldValue, object newValue)
	{
		((Reichweitenrechner)bindable).OnPropertyChanged(nameof(Reichweite));
	}
}
