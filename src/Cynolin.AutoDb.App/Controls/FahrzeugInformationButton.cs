/*
 * Builds a tappable row for vehicle information: a wide left cell shows an optional icon over a
 * small replacement text, and a narrow right cell shows Text. The bindable IconizedText and Text
 * properties reach the child views through bindings whose source is the control itself. The
 * Command property passes each new command to one tap recognizer on the whole row, and that
 * recognizer's parameter follows the BindingContext.
 */
using CommunityToolkit.Maui.Markup;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace Cynolin.AutoDb.App.Controls;

public partial class FahrzeugInformationButton : ContentView
{
    /// <summary>
    /// The default value is one IconizedTextState created once for the property, so every button
    /// that never sets IconizedText shares that same instance.
    /// </summary>
    public static readonly BindableProperty IconizedTextProperty = BindableProperty.Create(nameof(IconizedText), typeof(IconizedTextState), typeof(FahrzeugInformationButton), new IconizedTextState(), propertyChanged: UpdateIcon);
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(FahrzeugInformationButton));
    /// <summary>
    /// This field is the BindableProperty itself and has no CLR wrapper, so its value is read with
    /// GetValue(Command). Each new value is handed on to the tap.
    /// </summary>
    public static readonly BindableProperty Command = BindableProperty.Create(nameof(Command), typeof(System.Windows.Input.ICommand), typeof(FahrzeugInformationButton),
        propertyChanged: (bindable, _, newValue) => ((FahrzeugInformationButton)bindable)._tap.Command = (System.Windows.Input.ICommand)newValue);

    /// <summary>
    /// The tap's parameter is bound to the BindingContext, so a later context reaches it too.
    /// </summary>
    private readonly TapGestureRecognizer _tap = new TapGestureRecognizer().Bind(TapGestureRecognizer.CommandParameterProperty);

    /// <summary>
    /// Field initializers run before this constructor body, so _tap already exists when it is
    /// attached to the outer grid, which makes the whole row tappable.
    /// </summary>
    public FahrzeugInformationButton()
    {
        // The star sizes split the width left after the 25-unit column spacing: 30* and 1* give
        // the left column 30 of 31 parts, so a width of 335 leaves 310, split into 300 and 10.
        Content = new Grid()
        {
            ColumnDefinitions = Columns.Define(new GridLength(30, GridUnitType.Star), (new GridLength(1, GridUnitType.Star))),
            RowDefinitions = Rows.Define(new GridLength(30, GridUnitType.Star)),
            RowSpacing = 10,
            ColumnSpacing = 25,
            Children = 
            {
                new Grid
                {
                    // The image and the label sit in the same cell of the inner grid, so they
                    // overlap, and the image is hidden whenever IconizedText has no Icon.
                    Children =
                    {
                        new Image()
                            .Height(20)
                            .Bind(IsVisibleProperty, 
                                getter: (FahrzeugInformationButton button) => button.IconizedText.Icon != null, 
                                source: this 
                            )
                            .Bind(
                                Image.SourceProperty,
                                getter: (FahrzeugInformationButton button) => button.IconizedText.Icon,
                                source: this
                            ),
                        new Label()
                            .TextColor(Colors.Black!)
                            .FontSize(12)
                            .Bind(
                                Label.TextProperty,
                                getter: (FahrzeugInformationButton button) => button.IconizedText.ReplacementValue,
                                source: this
                            )
                    }
                }
                .Column(0),
                new Label()
                    .TextColor(Colors.Black!)
                    .FontSize(20)
                    .CenterVertical()
                    .Bind(
                        Label.TextProperty,
                        getter: (FahrzeugInformationButton button) => button.Text, 
                        source: this
                    )
                    .Column(1)
            } 
        }
       .Apply(g=>  g.GestureRecognizer(_tap));
    }

    /// <summary>
    /// The icon image and the small label read Icon and ReplacementValue from this value through
    /// getters whose source is this control.
    /// </summary>
    public IconizedTextState IconizedText
    {
        get => (IconizedTextState)GetValue(IconizedTextProperty);
        set => SetValue(IconizedTextProperty, value);
    }
    
    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    private static void UpdateIcon(BindableObject bindable, object oldValue, object newValue)
    {

    }
}
