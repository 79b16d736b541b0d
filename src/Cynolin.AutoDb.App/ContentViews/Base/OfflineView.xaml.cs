/*
 * Turns each click of ReloadButton into a parameterless ReloadClicked event for hosting code.
 */
namespace Cynolin.AutoDb.App.ContentViews.Base;

public partial class OfflineView : ContentView
{
    public delegate void ReloadClickedDelegate();

    public event ReloadClickedDelegate? ReloadClicked = null;

    public OfflineView()
    {
        InitializeComponent();

        // Subscribing must follow InitializeComponent, which creates ReloadButton.
        ReloadButton.Clicked += ReloadButton_Clicked;
    }

    private void ReloadButton_Clicked(object? sender, EventArgs e)
    {
        // With no subscribers the click is ignored.
        ReloadClicked?.Invoke();
    }
}
