/*
 * Declares the two bindable properties of AutotestView: a string of autotests whose changes are
 * passed to NewAutotestSet, and a flag for showing the autotest details. Each one has a CLR
 * wrapper that reads and writes through GetValue and SetValue.
 */
using Microsoft.Maui.Controls;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class AutotestView : ContentView
{
    #region Autotest
    public static readonly BindableProperty AutotestsProperty = BindableProperty.Create(
            nameof(Autotests),
            typeof(string),
            typeof(AutotestView),
            propertyChanged: NewAutotestSet
           );
    #endregion

    #region AutotestDetailsVisible
    /// <summary>
    /// No default value is given, so this bool property starts as false, which keeps the cast in
    /// the getter from failing.
    /// </summary>
    public static readonly BindableProperty IsAutotestDetailsVisibleProperty = BindableProperty.Create(
            nameof(IsAutotestDetailsVisible),
            typeof(bool),
            typeof(AutotestView)
            );
    #endregion



    #region BindableProperty

    public string? Autotests
    {
        get => (string?)(GetValue(AutotestsProperty));
        set => SetValue(AutotestsProperty, value);
    }

    public bool IsAutotestDetailsVisible
    {
        get => (bool)GetValue(IsAutotestDetailsVisibleProperty);
        set => SetValue(IsAutotestDetailsVisibleProperty, value);
    }



    static void NewAutotestSet(BindableObject bindable, object oldValue, object newValue)
    {
    }
    #endregion

}
