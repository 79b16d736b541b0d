namespace Cynolin.AutoDb.App.Controls;

/// <summary>
/// Fluent helpers for views built in code, in the style of the toolkit's markup extensions: each
/// returns the view it was called on, so calls can be chained.
/// </summary>
public static class MarkupExtensions
{
    /// <summary>
    /// Runs the action on the view, then returns the same view.
    /// </summary>
    public static TView Apply<TView>(this TView view, Action<TView> action) where TView : View
    {
        action(view);
        return view;
    }

    /// <summary>
    /// Adds the recognizer to the view's GestureRecognizers, then returns the same view.
    /// </summary>
    public static TView GestureRecognizer<TView>(this TView view, IGestureRecognizer gestureRecognizer) where TView : View
    {
        view.GestureRecognizers.Add(gestureRecognizer);
        return view;
    }
}
