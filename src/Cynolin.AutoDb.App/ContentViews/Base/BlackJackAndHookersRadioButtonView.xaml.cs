/*
 * Exposes a bindable RadioEntry and a read-only Unchecked flag derived from it. When RadioEntry is
 * replaced, the view moves its PropertyChanged handler from the old entry to the new one, then
 * announces that Unchecked changed so bindings re-read it.
 */
namespace Cynolin.AutoDb.App.ContentViews.Base
{
  public partial class BlackJackAndHookersRadioButtonView
  {
    public static readonly BindableProperty RadioEntryProperty = BindableProperty.Create("RadioEntry",
      typeof(Models.App.Base.RadioButtonEntry),
      typeof(BlackJackAndHookersRadioButtonView),
      propertyChanged: RadioEntryChanged);

    public BlackJackAndHookersRadioButtonView()
    {
      InitializeComponent();
    }

    public Models.App.Base.RadioButtonEntry RadioEntry
    {
      get => (Models.App.Base.RadioButtonEntry)GetValue(RadioEntryProperty);
      set => SetValue(RadioEntryProperty, value);
    }

    /// <summary>
    /// A missing entry counts as unchecked, as does an entry whose Selected is false.
    /// </summary>
    public bool Unchecked => RadioEntry == null || !RadioEntry.Selected;

    /// <summary>
    /// Unchecked follows a new RadioEntry and each change of its selection.
    /// </summary>
    private static void RadioEntryChanged(BindableObject bindable, object oldValue, object newValue)
    {
      var view = (BlackJackAndHookersRadioButtonView)bindable;
      // Detaching first means a replaced entry's later changes no longer notify this view.
      if (oldValue is Models.App.Base.RadioButtonEntry alt)
        alt.PropertyChanged -= view.RadioEntry_PropertyChanged;
      if (newValue is Models.App.Base.RadioButtonEntry neu)
        neu.PropertyChanged += view.RadioEntry_PropertyChanged;
      view.OnPropertyChanged(nameof(Unchecked));
    }

    /// <summary>
    /// Fires on every property the entry reports, not only Selected.
    /// </summary>
    private void RadioEntry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) => OnPropertyChanged(nameof(Unchecked));
  }
}
