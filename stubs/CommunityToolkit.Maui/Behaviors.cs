// Stand-in for CommunityToolkit.Maui.Behaviors: StatusBarBehavior, IconTintColorBehavior and
// EventToCommandBehavior.
using System.Reflection;
using System.Windows.Input;
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>Colours the status bar while its page shows. This host has no status bar to colour.</summary>
public class StatusBarBehavior : Behavior<Page>
{
    public static readonly BindableProperty StatusBarColorProperty =
        BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(StatusBarBehavior), Colors.Transparent);

    public static readonly BindableProperty StatusBarStyleProperty =
        BindableProperty.Create(nameof(StatusBarStyle), typeof(StatusBarStyle), typeof(StatusBarBehavior));

    public Color StatusBarColor
    {
        get => (Color)GetValue(StatusBarColorProperty);
        set => SetValue(StatusBarColorProperty, value);
    }

    public StatusBarStyle StatusBarStyle
    {
        get => (StatusBarStyle)GetValue(StatusBarStyleProperty);
        set => SetValue(StatusBarStyleProperty, value);
    }
}

/// <summary>Tints an image's icon. Tinting is drawing work, which this host does not do.</summary>
public class IconTintColorBehavior : Behavior<View>
{
    public static readonly BindableProperty TintColorProperty =
        BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior));

    public Color TintColor
    {
        get => (Color)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }
}

/// <summary>
/// Runs Command whenever the view's event named EventName (set before it is attached) fires. The behavior
/// takes the binding context of the view it is attached to, so its Command binding resolves against the view's.
/// </summary>
public class EventToCommandBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty =
        BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

    private static readonly MethodInfo _onEventMethod =
        typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

    private VisualElement _view;
    private EventInfo _event;
    private Delegate _handler;

    public string EventName
    {
        get => (string)GetValue(EventNameProperty);
        set => SetValue(EventNameProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        _view = bindable;
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnViewBindingContextChanged;
        Subscribe();
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        Unsubscribe();
        bindable.BindingContextChanged -= OnViewBindingContextChanged;
        _view = null;
        base.OnDetachingFrom(bindable);
    }

    private void OnViewBindingContextChanged(object sender, EventArgs e)
    {
        BindingContext = _view.BindingContext;
    }

    private void Subscribe()
    {
        if (string.IsNullOrEmpty(EventName))
        {
            return;
        }
        _event = _view.GetType().GetRuntimeEvent(EventName)
            ?? throw new ArgumentException($"{_view.GetType().Name} has no event named {EventName}.");
        _handler = _onEventMethod.CreateDelegate(_event.EventHandlerType, this);
        _event.AddEventHandler(_view, _handler);
    }

    private void Unsubscribe()
    {
        _event?.RemoveEventHandler(_view, _handler);
        _event = null;
        _handler = null;
    }

    /// <summary>
    /// This stub always checks and runs Command with a null parameter and has no CommandParameter
    /// or EventArgsConverter, unlike the toolkit's EventToCommandBehavior, which passes
    /// CommandParameter when set, otherwise the converted or raw event arguments, to both
    /// CanExecute and Execute.
    /// </summary>
    private void OnEvent(object sender, object eventArgs)
    {
        if (Command?.CanExecute(null) == true)
        {
            Command.Execute(null);
        }
    }
}
