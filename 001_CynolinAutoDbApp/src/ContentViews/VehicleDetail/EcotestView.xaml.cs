using Cynolin.AutoDb.App.ContentViews.VehicleDetail.Chart;
using Cynolin.AutoDb.App.Controls;
using Cynolin.AutoDb.App.Helper;
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Models;
using Cynolin.AutoDb.Models.EftStructured;
using Microsoft.Maui.Controls.Shapes;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class EcotestView : ContentView
{
    private readonly IViewModelService _viewModelService;

    /// <summary>
    /// The property is registered under the name EcotestSpeedMeasure, which bindings must use, and
    /// the changing callback keeps the variant subscription in step with the current value.
    /// </summary>
    public static readonly BindableProperty EcotestSpeedMeasureSearchProperty =
        BindableProperty.Create(nameof(EcotestSpeedMeasure), typeof(SpeedMeasureSearchBo),
            typeof(EcotestView), propertyChanging: OnEcotestSpeedMeasureChanging);

    public SpeedMeasureSearchBo EcotestSpeedMeasure
    {
        get => (SpeedMeasureSearchBo) GetValue(EcotestSpeedMeasureSearchProperty);
        set => SetValue(EcotestSpeedMeasureSearchProperty, value);
    }


    /// <summary>
    /// Only the getter and setter below write this value from code.
    /// </summary>
    public static readonly BindableProperty TestVehicleSearchProperty =
        BindableProperty.Create(nameof(TestVehicle), typeof(TestVehicleBo),
            typeof(EcotestView));

    public TestVehicleBo? TestVehicle
    {
        get => (TestVehicleBo)GetValue(TestVehicleSearchProperty);
        set => SetValue(TestVehicleSearchProperty, value);
    }

    public static readonly BindableProperty TestVehicleSpEfConsumptionProperty =
        BindableProperty.Create(nameof(TestVehicleSpEfConsumption), typeof(SpEfSearchBo),
            typeof(EcotestView));

    public SpEfSearchBo? TestVehicleSpEfConsumption
    {
        get => (SpEfSearchBo?) GetValue(TestVehicleSpEfConsumptionProperty);
        set => SetValue(TestVehicleSpEfConsumptionProperty, value);
    }

    public EcotestView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Runs before the new value is stored, so the old measure's variant is unsubscribed first;
    /// otherwise replaced measures would keep reloading the test vehicle.
    /// </summary>
    private static void OnEcotestSpeedMeasureChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (EcotestView)bindable;

        if (oldValue != null)
            ((SpeedMeasureSearchBo)oldValue).WmiClassificationConstructionSeriesModelVariant.StateChanged -= view.SpeedMeasure_StateChanged;

        // A null measure clears the ECU data and subscribes to nothing.
        if (newValue == null)
        {
            view.EcuDatas.Clear();
            return;
        }

        ((SpeedMeasureSearchBo)newValue).WmiClassificationConstructionSeriesModelVariant.StateChanged += view.SpeedMeasure_StateChanged;
        view.FillEcuData((SpeedMeasureSearchBo)newValue);
    }

    /// <summary>
    /// Fires when the current measure's model variant changes state and replaces TestVehicle with
    /// the one loaded for the measure held at that moment.
    /// </summary>
    private async void SpeedMeasure_StateChanged(object? sender, EventArgs e)
    {
        TestVehicle = await _viewModelService.GetTestVehicle(EcotestSpeedMeasure);
    }

    public void FillEcuData(SpeedMeasureSearchBo? newValue)
    {
    }
}
