using Cynolin.AutoDb.App.ViewModels.ComparisonPage;
using Cynolin.AutoDb.App.ViewModels.VehicleSearch;
using Cynolin.AutoDb.App.Views.ComparisonPage;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Mopups.Interfaces;
using Mopups.PreBaked.Services.Abstraction;
using Mopups.Services;

namespace Cynolin.AutoDb.App.Pages.ComparisonPage;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ComparisonPage
{
    #region Fields
    private readonly ILogger<ComparisonPage> logger;
    private readonly IPopupNavigation popupNavigation;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="ComparisonPage"/> class.
    /// </summary>
    public ComparisonPage(
        IConfiguration configuration,
        IOptions<AppConfiguration> options,
        ILogger<ComparisonPage> logger,
        IPageService pageService,
        ComparisonPageViewModel viewModel,
        IPopupNavigation popupNavigation)
    {
        InitializeComponent();
        BindingContext = viewModel;
        this.logger = logger;
        this.popupNavigation = popupNavigation;
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Turning the switch on shows all differences with no category filter; turning it off first
    /// unchecks all five boxes, so the boxes never stay checked while the filter is off.
    /// </summary>
    private async void DifferencesSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        switch (e.Value)
        {
            case true:
                // The spinner popup covers the time the view model needs to rebuild the list; each
                // push is matched by a pop after the await, so a throw in between leaves the
                // spinner on screen.
                await popupNavigation.PushAsync(popup: new SpinnerPopup(), animate: true);
                // The setter runs on a pool thread, so any collection it changes raises its change
                // notifications off the UI thread.
                await Task.Run(function: () => (BindingContext as ComparisonPageViewModel).OnlyDifferences = true);
                await popupNavigation.PopAsync(animate: true);
                break;

            case false:
                // Each unchecking raises that box's CheckedChanged handler, which runs again with
                // the switch already off and sets OnlyDifferences to false once more.
                DifferenceCheckBox1.IsChecked = false;
                DifferenceCheckBox2.IsChecked = false;
                DifferenceCheckBox3.IsChecked = false;
                DifferenceCheckBox4.IsChecked = false;
                DifferenceCheckBox5.IsChecked = false;
                await popupNavigation.PushAsync(popup: new SpinnerPopup(), animate: true);
                await Task.Run(function: () => (BindingContext as ComparisonPageViewModel).OnlyDifferences = false);
                await popupNavigation.PopAsync(animate: true);
                break;
        }
    }

    /// <summary>
    /// Unlike boxes 2 to 5, box 1 replaces the flag list with all four category names instead of
    /// adding its own, so checking it selects every category at once.
    /// </summary>
    private async void DifferenceCheckBox1_Checked(object sender, CheckedChangedEventArgs e)
    {
        if (BindingContext is ComparisonPageViewModel viewModel)
        {
            switch (e.Value)
            {
                case true:
                    await popupNavigation.PushAsync(popup: new SpinnerPopup(), animate: true);
                    await Task.Run(function: () => (BindingContext as ComparisonPageViewModel).OnlyDifferences = true);
                    await popupNavigation.PopAsync(animate: true);
                    // Setting IsToggled to true while the switch is off raises
                    // DifferencesSwitch_Toggled, which pushes a second spinner and sets
                    // OnlyDifferences again.
                    DifferencesSwitch.IsToggled = true;
                    // This Clear and AddRange run directly on the current thread, while the other
                    // handlers change DifferenceFlags through Dispatcher.Dispatch.
                    viewModel.DifferenceFlags.Clear();
                    viewModel.DifferenceFlags.AddRange(collection: [
                        "Ausstattung",
                        "Fahrzeug",
                        "Technische Daten",
                        "Maße und Gewichte"
                    ]);
                    break;

                case false:
                    // The filter is switched off only when this box was the last one checked;
                    // otherwise just its own category leaves the list.
                    if (DifferenceCheckBox2.IsChecked == false && DifferenceCheckBox3.IsChecked == false && DifferenceCheckBox4.IsChecked == false && DifferenceCheckBox5.IsChecked == false)
                    {
                        // Turning the switch off raises its Toggled handler, which unchecks all
                        // boxes and resets OnlyDifferences as well.
                        DifferencesSwitch.IsToggled = false;
                        Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Clear());
                        await popupNavigation.PushAsync(popup: new SpinnerPopup(), animate: true);
                        await Task.Run(function: () => (BindingContext as ComparisonPageViewModel).OnlyDifferences = false);
                        await popupNavigation.PopAsync(animate: true);
                    }
                    else
                    {
                        Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Remove(item: "Ausstattung"));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Boxes 2 to 5 each add their own category after the spinner closes; adding does not check for
    /// duplicates, so "Ausstattung" can be listed twice when boxes 1 and 5 are both checked.
    /// </summary>
    private async void DifferenceCheckBox2_Checked(object sender, CheckedChangedEventArgs e)
    {
        if (BindingContext is ComparisonPageViewModel viewModel)
        {
            switch (e.Value)
            {
                case true:
                    // The switch is turned on before the spinner here, while box 1 turns it on
                    // afterwards.
                    DifferencesSwitch.IsToggled = true;
                    await popupNavigation.PushAsync(popup: new SpinnerPopup(), animate: true);
                    await Task.Run(function: () => (BindingContext as ComparisonPageViewModel).OnlyDifferences = true);
                    await popupNavigation.PopAsync(animate: true);
                    Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Add(item: "Fahrzeug"));
                    break;

                case false:
                    if (DifferenceCheckBox1.IsChecked == false && DifferenceCheckBox3.IsChecked == false && DifferenceCheckBox4.IsChecked == false && DifferenceCheckBox5.IsChecked == false)
                    {
                        DifferencesSwitch.IsToggled = false;
                        Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Clear());
                    }
                    else
                    {
                        Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Remove(item: "Fahrzeug"));
                    }
                    // OnlyDifferences is set to false on every uncheck, even when other boxes stay
                    // checked and only one category was removed.
                    await popupNavigation.PushAsync(popup: new SpinnerPopup(), animate: true);
                    await Task.Run(function: () => (BindingContext as ComparisonPageViewModel).OnlyDifferences = false);
                    await popupNavigation.PopAsync(animate: true);
                    break;
            }
        }
    }

    private async void DifferenceCheckBox3_Checked(object sender, CheckedChangedEventArgs e)
    {
        if (BindingContext is ComparisonPageViewModel viewModel)
        {
            switch (e.Value)
            {
                case true:
                    DifferencesSwitch.IsToggled = true;
                    await popupNavigation.PushAsync(popup: new SpinnerPopup(), animate: true);
                    await Task.Run(function: () => (BindingContext as ComparisonPageViewModel).OnlyDifferences = true);
                    await popupNavigation.PopAsync(animate: true);
                    Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Add(item: "Technische Daten"));
                    break;

                case false:
                    if (DifferenceCheckBox1.IsChecked == false && DifferenceCheckBox2.IsChecked == false && DifferenceCheckBox4.IsChecked == false && DifferenceCheckBox5.IsChecked == false)
                    {
                        DifferencesSwitch.IsToggled = false;
                        Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Clear());
                    }
                    else
                    {
                        Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Remove(item: "Technische Daten"));
                    }
                    await popupNavigation.PushAsync(popup: new SpinnerPopup(), animate: true);
                    await Task.Run(function: () => (BindingContext as ComparisonPageViewModel).OnlyDifferences = false);
                    await popupNavigation.PopAsync(animate: true);
                    break;
            }
        }
    }

    private async void DifferenceCheckBox4_Checked(object sender, CheckedChangedEventArgs e)
    {
        if (BindingContext is ComparisonPageViewModel viewModel)
        {
            switch (e.Value)
            {
                case true:
                    DifferencesSwitch.IsToggled = true;
                    await popupNavigation.PushAsync(popup: new SpinnerPopup(), animate: true);
                    await Task.Run(function: () => (BindingContext as ComparisonPageViewModel).OnlyDifferences = true);
                    await popupNavigation.PopAsync(animate: true);
                    Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Add(item: "Maße und Gewichte"));
                    break;

                case false:
                    if (DifferenceCheckBox1.IsChecked == false && DifferenceCheckBox2.IsChecked == false && DifferenceCheckBox3.IsChecked == false && DifferenceCheckBox5.IsChecked == false)
                    {
                        DifferencesSwitch.IsToggled = false;
                        Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Clear());
                    }
                    else
                    {
                        Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Remove(item: "Maße und Gewichte"));
                    }
                    await popupNavigation.PushAsync(popup: new SpinnerPopup(), animate: true);
                    await Task.Run(function: () => (BindingContext as ComparisonPageViewModel).OnlyDifferences = false);
                    await popupNavigation.PopAsync(animate: true);
                    break;
            }
        }
    }

    /// <summary>
    /// Box 5 uses the same category name as box 1, so unchecking either one removes only one
    /// "Ausstattung" entry from the list.
    /// </summary>
    private async void DifferenceCheckBox5_Checked(object sender, CheckedChangedEventArgs e)
    {
        if (BindingContext is ComparisonPageViewModel viewModel)
        {
            switch (e.Value)
            {
                case true:
                    DifferencesSwitch.IsToggled = true;
                    await popupNavigation.PushAsync(popup: new SpinnerPopup(), animate: true);
                    await Task.Run(function: () => (BindingContext as ComparisonPageViewModel).OnlyDifferences = true);
                    await popupNavigation.PopAsync(animate: true);
                    Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Add(item: "Ausstattung"));
                    break;

                case false:
                    if (DifferenceCheckBox1.IsChecked == false && DifferenceCheckBox2.IsChecked == false && DifferenceCheckBox3.IsChecked == false && DifferenceCheckBox4.IsChecked == false)
                    {
                        DifferencesSwitch.IsToggled = false;
                        Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Clear());
                    }
                    else
                    {
                        // List.Remove drops the first match only and returns false when the name
                        // is missing, so nothing fails if box 1 already cleared the list.
                        Dispatcher.Dispatch(() => viewModel.DifferenceFlags.Remove(item: "Ausstattung"));
                    }
                    await popupNavigation.PushAsync(popup: new SpinnerPopup(), animate: true);
                    await Task.Run(function: () => (BindingContext as ComparisonPageViewModel).OnlyDifferences = false);
                    await popupNavigation.PopAsync(animate: true);
                    break;
            }
        }
    }
    #endregion
}
