// Stand-in for Mopups.Pages.PopupPage (Mopups library): a page shown above the current window.
using Mopups.Animations;

namespace Mopups.Pages;

public class PopupPage : ContentPage
{
    public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
        BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

    public static readonly BindableProperty AnimationProperty =
        BindableProperty.Create(nameof(Animation), typeof(ScaleAnimation), typeof(PopupPage));

    /// <summary>A tap on the background outside the content closes the popup.</summary>
    public bool CloseWhenBackgroundIsClicked
    {
        get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
        set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
    }

    /// <summary>How the popup moves in and out; nothing is drawn on this host, so it is not played.</summary>
    public ScaleAnimation Animation
    {
        get => (ScaleAnimation)GetValue(AnimationProperty);
        set => SetValue(AnimationProperty, value);
    }
}
