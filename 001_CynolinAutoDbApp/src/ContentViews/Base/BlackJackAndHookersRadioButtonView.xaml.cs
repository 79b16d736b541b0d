namespace Cynolin.AutoDb.App.ContentViews.Base
{
  public partial class BlackJackAndHookersRadioButtonView
  {
    /// <summary>
    /// No default value, so RadioEntry starts null.
    /// </summary>
    public static readonly BindableProperty RadioEntryProperty = BindableProperty.Create("RadioEntry",
      typeof(Models.App.Base.RadioButtonEntry),
      typeof(BlackJackAndHookersRadioButtonView));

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
    /// A null RadioEntry counts as unchecked, so the empty ring shows instead of nothing; the
    /// filled markers bind to RadioEntry.Selected directly.
    /// </summary>
    public bool Unchecked => RadioEntry == null || !RadioEntry.Selected;
  }
}
