/*
 * A collapsible section control for .NET MAUI, made of a header, an indicator image and a body
 * (_accContent). Its state lives in the two-way IsOpen property, whose change callback runs the
 * Close or Open animation. Opening dims the body and shows a spinner for 100 ms, then copies
 * DataSource into LoadedData and slides the body in. Tapping the title flips IsOpen, and any
 * change to the main display's info forces the section closed.
 */
using CommunityToolkit.Maui.Behaviors;

namespace Cynolin.AutoDb.App.ContentViews.Base;

public partial class AccordionView : ContentView
{
    public static readonly BindableProperty TitleViewProperty =
        BindableProperty.Create(
            nameof(TitleView),
            typeof(View),
            typeof(AccordionView),
            defaultValue: null,
            BindingMode.OneWay);

    public static readonly BindableProperty IndicatorViewProperty =
        BindableProperty.Create(
            nameof(IndicatorView),
            typeof(View),
            typeof(AccordionView),
            defaultValue: null,
            BindingMode.OneWay);

    public static readonly BindableProperty AccordionContentViewProperty =
        BindableProperty.Create(
            nameof(AccordionContentView),
            typeof(View),
            typeof(AccordionView),
            defaultValue: null,
            BindingMode.OneWay);

    /// <summary>
    /// Zero means the body has no fixed height. When it is nonzero, Open sets HeightRequest to this
    /// value and Close sets it to 0. For example, 200 opens at 200 and closes at 0, while 0 leaves
    /// HeightRequest untouched.
    /// </summary>
    public static readonly BindableProperty ContentHeightProperty =
    BindableProperty.Create(
        nameof(ContentHeight),
        typeof(double),
        typeof(AccordionView),
        defaultValue: (double)0,
        propertyChanged: default,
        defaultBindingMode: BindingMode.TwoWay
        );

    /// <summary>
    /// The binding is two-way, so toggles from TitleTapped and display changes flow back to the
    /// bound source.
    /// </summary>
    public static readonly BindableProperty IsOpenProperty =
        BindableProperty.Create(
            nameof(IsOpen),
            typeof(bool),
            typeof(AccordionView),
            defaultValue: false,
            propertyChanged: IsOpenChanged,
            defaultBindingMode: BindingMode.TwoWay
            );

    public static readonly BindableProperty HeaderBackgroundColorProperty =
        BindableProperty.Create(
            nameof(HeaderBackgroundColor),
            typeof(Color),
            typeof(AccordionView),
            defaultValue: new Color(255, 255, 255),
            BindingMode.OneWay
            );

    public static readonly BindableProperty ItemFrameColorProperty =
    BindableProperty.Create(
        nameof(ItemFrameColor),
        typeof(Color),
        typeof(AccordionView),
        defaultValue: new Color(255, 255, 255),
        BindingMode.OneWay
        );

    private bool _spinnerVisible;

    /// <summary>
    /// Starts as the boxed value false, not null. It only receives DataSource once an open survives
    /// the 100 ms delay.
    /// </summary>
    public static readonly BindableProperty LoadedDataProperty =
    BindableProperty.Create(
        nameof(LoadedData),
        typeof(object),
        typeof(AccordionView),
        false,
        propertyChanged: default,
        defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty DataSourceProperty =
    BindableProperty.Create(
        nameof(DataSource),
        typeof(object),
        typeof(AccordionView),
        false,
        propertyChanged: default,
        defaultBindingMode: BindingMode.OneWay);

    public View TitleView
    {
        get => (View)GetValue(TitleViewProperty);
        set => SetValue(TitleViewProperty, value);
    }

    public View IndicatorView
    {
        get => (View)GetValue(IndicatorViewProperty);
        set => SetValue(IndicatorViewProperty, value);
    }

    public View AccordionContentView
    {
        get => (View)GetValue(AccordionContentViewProperty);
        set => SetValue(AccordionContentViewProperty, value);
    }

    public double ContentHeight
    {
        get => (double)GetValue(ContentHeightProperty);
        set => SetValue(ContentHeightProperty, value);
    }

    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public Color HeaderBackgroundColor
    {
        get => (Color)GetValue(HeaderBackgroundColorProperty);
        set => SetValue(HeaderBackgroundColorProperty, value);
    }

    public Color ItemFrameColor
    {
        get => (Color)GetValue(ItemFrameColorProperty);
        set => SetValue(ItemFrameColorProperty, value);
    }

    public object LoadedData
    {
        get => GetValue(LoadedDataProperty);
        set => SetValue(LoadedDataProperty, value);
    }

    public object DataSource
    {
        get => GetValue(DataSourceProperty);
        set => SetValue(DataSourceProperty, value);
    }

    /// <summary>
    /// Only becomes true after an open completes, and nothing in this class resets it. From then
    /// on, a close keeps LoadedData.
    /// </summary>
    public bool ContentIsLoaded { get; set; }

    /// <summary>
    /// This is a plain property that raises OnPropertyChanged, so XAML bindings update, rather than
    /// a bindable property.
    /// </summary>
    public bool SpinnerVisible
    {
        get
        {
            return _spinnerVisible;
        }
        set
        {
            _spinnerVisible = value;
            OnPropertyChanged();
        }
    }

    private double _contentOpacity = 1;

    public double ContentOpacity
    {
        get
        {
            return _contentOpacity;
        }
        set
        {
            _contentOpacity = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Close is started without awaiting while AnimationDuration is still 0, so the initial slide
    /// to y = -10 has zero length.
    /// </summary>
    public AccordionView()
    {
        InitializeComponent();
        Close();
        AnimationDuration = 250;
        IsOpen = false;
        // The handler is attached to the app-wide display object only while the view is loaded, so
        // the display object does not keep a closed page's accordions alive.
        Loaded += (_, _) => DeviceDisplay.Current.MainDisplayInfoChanged += Current_MainDisplayInfoChanged;
        Unloaded += (_, _) => DeviceDisplay.Current.MainDisplayInfoChanged -= Current_MainDisplayInfoChanged;
    }

    /// <summary>
    /// If IsOpen was true, setting it false also fires IsOpenChanged, which runs Close a second
    /// time.
    /// </summary>
    private void Current_MainDisplayInfoChanged(object? sender, DisplayInfoChangedEventArgs e)
    {
        Close();
        IsOpen = false;
    }

    /// <summary>
    /// This is async void because the bindable-property callback must return void. Callers
    /// therefore cannot await the open sequence.
    /// </summary>
    private static async void IsOpenChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is AccordionView control && newValue is not null)
        {
            if (!control.IsOpen)
            {
                control.Close();
                // Example: opening and then closing within 100 ms leaves ContentIsLoaded false, so
                // LoadedData goes back to null. The pending open then sees IsOpen false and only
                // hides the spinner.
                if (!control.ContentIsLoaded)
                    control.LoadedData = null;
            }
            else
            {
                control.ShowSpinner(true);
                await Task.Delay(100);
                // A close within the delay wins, so the body stays hidden.
                if (!control.IsOpen)
                {
                    control.ShowSpinner(false);
                    return;
                }
                // The data is copied only here, so a closed section that was never opened does not
                // get its DataSource.
                control.LoadedData = control.DataSource;
                control.ContentIsLoaded = true;
                control.Open();
                control.ShowSpinner(false);
            }
        }
    }

    /// <summary>
    /// Sets the slide length in milliseconds. The fade always takes 50 ms whatever this value is.
    /// </summary>
    public uint AnimationDuration { get; set; }

    /// <summary>
    /// The slide to y = -10 and the 50 ms fade run together, and both finish before the indicator
    /// swaps and the body is hidden, so the animation stays visible.
    /// </summary>
    private async Task Close()
    {
        await Task.WhenAll(
            _accContent.TranslateTo(0, -10, length: AnimationDuration),
            _accContent.FadeTo(0, 50)
            );

        _indicatorContainer.Source = "chevrondown";
        _accContent.IsVisible = false;
        if (ContentHeight != 0)
        {
            _accContent.HeightRequest = 0;
        }
    }


    /// <summary>
    /// The body is made visible and sized before animating, or the slide and fade would not show.
    /// TranslateTo is absolute, so the body moves from -10 to 10, which is 20 units down.
    /// </summary>
    private async Task Open()
    {
        _accContent.IsVisible = true;
        if (ContentHeight != 0)
        {
            _accContent.HeightRequest = ContentHeight;
        }
        _indicatorContainer.Source = "chevronup";
        await Task.WhenAll(
            _accContent.TranslateTo(0, 10, length: AnimationDuration),
            _accContent.FadeTo(1, 50, Easing.SinIn)
            );
    }

    /// <summary>
    /// Only IsOpen is flipped here, and IsOpenChanged does the animation and loading.
    /// </summary>
    void TitleTapped(object sender, EventArgs e)
    {
        IsOpen = !IsOpen;
    }

    /// <summary>
    /// Opacity 0.3 dims the body while the spinner shows, and 1 restores it.
    /// </summary>
    public void ShowSpinner(bool show)
    {
        if (show)
            ContentOpacity = 0.3;
        else
            ContentOpacity = 1;

        SpinnerVisible = show;
    }
}
