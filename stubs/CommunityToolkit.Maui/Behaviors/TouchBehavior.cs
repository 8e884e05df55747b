// Stand-in for CommunityToolkit.Maui.Behaviors.TouchBehavior.
using System.Windows.Input;
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>
/// Makes any view tappable: a tap shows PressedBackgroundColor, runs Command, raises
/// TouchGestureCompleted and goes back to DefaultBackgroundColor. It takes the view's
/// BindingContext, so its Command binds like the view's own properties.
/// </summary>
public class TouchBehavior : Behavior<View>
{
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TouchBehavior));

    public static readonly BindableProperty DefaultBackgroundColorProperty =
        BindableProperty.Create(nameof(DefaultBackgroundColor), typeof(Color), typeof(TouchBehavior),
            propertyChanged: (bindable, _, _) => ((TouchBehavior)bindable).ShowDefaultBackground());

    public static readonly BindableProperty PressedBackgroundColorProperty =
        BindableProperty.Create(nameof(PressedBackgroundColor), typeof(Color), typeof(TouchBehavior));

    readonly TapGestureRecognizer _tap = new();
    View _view;

    public TouchBehavior() => _tap.Tapped += OnTapped;

    public event EventHandler<TouchGestureCompletedEventArgs> TouchGestureCompleted;

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public Color DefaultBackgroundColor
    {
        get => (Color)GetValue(DefaultBackgroundColorProperty);
        set => SetValue(DefaultBackgroundColorProperty, value);
    }

    public Color PressedBackgroundColor
    {
        get => (Color)GetValue(PressedBackgroundColorProperty);
        set => SetValue(PressedBackgroundColorProperty, value);
    }

    protected override void OnAttachedTo(View bindable)
    {
        base.OnAttachedTo(bindable);
        _view = bindable;
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnViewBindingContextChanged;
        bindable.GestureRecognizers.Add(_tap);
        ShowDefaultBackground();
    }

    protected override void OnDetachingFrom(View bindable)
    {
        bindable.GestureRecognizers.Remove(_tap);
        bindable.BindingContextChanged -= OnViewBindingContextChanged;
        BindingContext = null;
        _view = null;
        base.OnDetachingFrom(bindable);
    }

    void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = _view?.BindingContext;

    void OnTapped(object sender, TappedEventArgs e)
    {
        if (_view is null || !_view.IsEnabled)
            return;

        // The pressed colour is set and then replaced by the default within the same call, so on
        // this stub it is never drawn. The toolkit's behavior keeps it while the view is pressed.
        if (PressedBackgroundColor is not null)
            _view.BackgroundColor = PressedBackgroundColor;

        // Execute always gets null here. The toolkit's behavior passes its CommandParameter, which
        // this stub does not have.
        if (Command?.CanExecute(null) == true)
            Command.Execute(null);

        TouchGestureCompleted?.Invoke(this, new TouchGestureCompletedEventArgs());
        ShowDefaultBackground();
    }

    void ShowDefaultBackground()
    {
        if (_view is not null && DefaultBackgroundColor is not null)
            _view.BackgroundColor = DefaultBackgroundColor;
    }
}
