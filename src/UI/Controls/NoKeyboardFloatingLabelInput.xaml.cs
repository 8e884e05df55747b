/*
 * Implements a floating-label text input: a title label sits over the inner entry as a large
 * placeholder-coloured hint and moves up, shrinks and takes the text colour once the entry is
 * focused or holds text. Focus and unfocus events run the label transitions with animation and
 * then invoke optional bound commands. Changes to Text that arrive while the entry is unfocused
 * snap the label without animation, and changes while it is focused apply the capitalisation
 * options instead. IsEnabled is pushed down to the inner entry and gates both programmatic focus
 * and tap-to-focus.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using CommunityToolkit.Maui.Core;

namespace Logbook.MAUI.UI.Controls;

[ExcludeFromCodeCoverage]
public partial class NoKeyboardFloatingLabelInput : ContentView
{
    /// <summary>
    /// Raised from Handle_Completed with this control as the sender, so subscribers never see the
    /// inner entry.
    /// </summary>
    public event EventHandler? Completed;

    /// <summary>
    /// Runs on every Text change. When the entry is focused it rewrites the entry text for
    /// TextInitCap, or for TextAllCaps only if TextInitCap is off. Otherwise it snaps the label to
    /// match the new value. A null bindable also takes the first branch and returns, so the later
    /// dereference is never reached with null.
    /// </summary>
    private static async void HandleBindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue)
    {
        var floatingLabelEntry = bindable as NoKeyboardFloatingLabelInput;

        if (floatingLabelEntry == null || floatingLabelEntry.NoKeyboardEntryField.IsFocused)
        {
            if (floatingLabelEntry != null && !string.IsNullOrEmpty(newValue as string))
            {
                // Apply text transformations based on properties

                if (floatingLabelEntry.TextInitCap)
                {
                    // With TextInitCap, "hello" becomes "Hello". Only the first character changes,
                    // so "hELLO" stays "HELLO".
                    floatingLabelEntry.NoKeyboardEntryField.Text = CapitalizeFirstLetter(newValue as string);

                }
                else if (floatingLabelEntry.TextAllCaps)
                {
                    floatingLabelEntry.NoKeyboardEntryField.Text = (newValue as string).ToUpper();

                }
            }

            return;
        }

        // Only reached while unfocused, for example when a binding sets the value, so the label
        // jumps without animation: non-empty text goes to the title position and empty text goes
        // to the placeholder position.
        if (!string.IsNullOrEmpty(newValue as string))
            await floatingLabelEntry.TransitionToTitle(false);
        else
            await floatingLabelEntry.TransitionToPlaceholder(false);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public int MaxLength
    {
        get => (int)GetValue(MaxLengthProperty);
        set => SetValue(MaxLengthProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public ReturnType ReturnType
    {
        get => (ReturnType)GetValue(ReturnTypeProperty);
        set => SetValue(ReturnTypeProperty, value);
    }

    public bool IsPassword
    {
        get => (bool)GetValue(IsPasswordProperty);
        set => SetValue(IsPasswordProperty, value);
    }

    public Keyboard Keyboard
    {
        get => (Keyboard)GetValue(KeyboardProperty);
        set => SetValue(KeyboardProperty, value);
    }

    public bool TextInitCap
    {
        get => (bool)GetValue(TextInitCapProperty);
        set => SetValue(TextInitCapProperty, value);
    }

    public bool TextAllCaps
    {
        get => (bool)GetValue(TextAllCapsProperty);
        set => SetValue(TextAllCapsProperty, value);
    }

    /// <summary>
    /// The label uses font size 18 while it acts as a placeholder and 14 once it moves up as a
    /// title.
    /// </summary>
    private readonly double _placeholderFontSize = 18;
    private readonly double _titleFontSize = 14;
    /// <summary>
    /// The title is lifted by translating the label 24 units up, and the placeholder is restored by
    /// translating it back to 0.
    /// </summary>
    private readonly double _topMargin = -24;

    public NoKeyboardFloatingLabelInput()
    {
        InitializeComponent();

        // The control starts in the placeholder state. This assumes empty text, because the
        // initial Text value goes through the property-changed handler instead.
        LabelTitle.FontSize = _placeholderFontSize;
        LabelTitle.TextColor = PlaceholderColor;
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public Color PlaceholderColor
    {
        get => (Color)GetValue(PlaceholderColorProperty);
        set => SetValue(PlaceholderColorProperty, value);
    }

    public Color UnderlineColor
    {
        get => (Color)GetValue(UnderlineColorProperty);
        set => SetValue(UnderlineColorProperty, value);
    }

    public ICommand FocusCommand
    {
        get => (ICommand)GetValue(FocusCommandProperty);
        set => SetValue(FocusCommandProperty, value);
    }

    public ICommand UnfocusCommand
    {
        get => (ICommand)GetValue(UnfocusCommandProperty);
        set => SetValue(UnfocusCommandProperty, value);
    }

    /// <summary>
    /// Programmatic focus is ignored while the control is disabled, the same as a tap in
    /// OnTouchGestureCompleted.
    /// </summary>
    public void Focus()
    {
        if (!IsEnabled)
            return;

        NoKeyboardEntryField.Focus();
    }

    private async void Handle_Focused(object sender, FocusEventArgs e)
    {
        // The label moves up only when the text is empty. With text already present, it is already
        // in the title position from the property-changed handler.
        if (string.IsNullOrEmpty(Text))
            await TransitionToTitle(true);

        // The bound command gets a null parameter and runs after the label animation has finished.
        if (FocusCommand != null && FocusCommand.CanExecute(null))
            FocusCommand.Execute(null);
    }

    private async void Handle_Unfocused(object sender, FocusEventArgs e)
    {
        // On leaving the field, the label drops back to a placeholder only if nothing was entered,
        // so any text keeps its title above it.
        if (string.IsNullOrEmpty(Text))
            await TransitionToPlaceholder(true);

        if (UnfocusCommand != null && UnfocusCommand.CanExecute(null))
            UnfocusCommand.Execute(null);
    }

    /// <summary>
    /// The colour changes immediately. When animated, the 100 ms move and the font shrink run at
    /// the same time and both are awaited.
    /// </summary>
    private async Task TransitionToTitle(bool animated)
    {
        LabelTitle.TextColor = TextColor;

        if (animated)
        {
            await Task.WhenAll(LabelTitle.TranslateTo(0, _topMargin, 100), SizeTo(_titleFontSize));
        }
        else
        {
            LabelTitle.TranslationY = _topMargin;
            LabelTitle.FontSize = _titleFontSize;
        }
    }

    /// <summary>
    /// This mirrors TransitionToTitle: the placeholder colour is applied first, then the label
    /// returns to offset 0 and font size 18.
    /// </summary>
    private async Task TransitionToPlaceholder(bool animated)
    {
        LabelTitle.TextColor = PlaceholderColor;

        if (animated)
        {
            await Task.WhenAll(LabelTitle.TranslateTo(0, 0, 100), SizeTo(_placeholderFontSize));
        }
        else
        {
            LabelTitle.TranslationY = 0;
            LabelTitle.FontSize = _placeholderFontSize;
        }
    }

    /// <summary>
    /// Wraps a view animation in a Task so it can be awaited alongside TranslateTo. The font size
    /// is stepped linearly from its current value to the target over 100 ms at 5 ms intervals, and
    /// the task completes with the finished callback's flag.
    /// </summary>
    private Task SizeTo(double fontSize)
    {
        TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();

        LabelTitle.Animate("invis", input => LabelTitle.FontSize = input, LabelTitle.FontSize, fontSize, 5, 100, Easing.Linear, finished: (v, c) => taskCompletionSource.SetResult(c));

        return taskCompletionSource.Task;
    }

    /// <summary>
    /// A completed touch gesture on the control puts keyboard focus into the inner entry, unless
    /// the control is disabled.
    /// </summary>
    private void OnTouchGestureCompleted(object? sender, TouchGestureCompletedEventArgs e)
    {
        if (!IsEnabled)
            return;

        NoKeyboardEntryField.Focus();
    }

    private void Handle_Completed(object sender, EventArgs e)
    {
        Completed?.Invoke(this, e);
    }

    /// <summary>
    /// ContentView does not pass IsEnabled to its children, so the inner entry is switched by hand
    /// here to follow the control.
    /// </summary>
    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        if (propertyName == "IsEnabled")
            NoKeyboardEntryField.IsEnabled = IsEnabled;
    }

    /// <summary>
    /// Null or empty input is returned unchanged, and only the first character is upper-cased.
    /// </summary>
    private static string CapitalizeFirstLetter(string input)
    {
        if (string.IsNullOrEmpty(input))
            return input;

        return char.ToUpper(input[0]) + input.Substring(1);
    }


    /// <summary>
    /// Binds two-way by default. Each change runs HandleBindingPropertyChangedDelegate, which keeps
    /// the label position or the capitalisation in step with the value.
    /// </summary>
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(
                propertyName: "Text",
                returnType: typeof(string),
                declaringType: typeof(string),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: HandleBindingPropertyChangedDelegate);

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(
            propertyName: "Title",
            returnType: typeof(string),
            declaringType: typeof(string),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty ReturnTypeProperty =
        BindableProperty.Create(
            propertyName: "ReturnType",
            returnType: typeof(ReturnType),
            declaringType: typeof(NoKeyboardFloatingLabelInput),
            defaultValue: ReturnType.Default);

    public static readonly BindableProperty IsPasswordProperty =
        BindableProperty.Create(
            propertyName: "IsPassword",
            returnType: typeof(bool),
            declaringType: typeof(NoKeyboardFloatingLabelInput),
            defaultValue: false);

    /// <summary>
    /// Coercion replaces a null keyboard with Keyboard.Default, so the Keyboard getter never
    /// returns null.
    /// </summary>
    public static readonly BindableProperty KeyboardProperty =
        BindableProperty.Create(
            propertyName: "Keyboard",
            returnType: typeof(Keyboard),
            declaringType: typeof(NoKeyboardFloatingLabelInput),
            defaultValue: Keyboard.Default,
            coerceValue: (BindableObject o, object v) => (Keyboard)v ?? Keyboard.Default);

    public static readonly BindableProperty PlaceholderColorProperty =
        BindableProperty.Create(
            propertyName: "PlaceholderColor",
            returnType: typeof(Color),
            declaringType: typeof(Color),
            defaultValue: Colors.EntryPlaceholderColor);

    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(
            propertyName: "TextColor",
            returnType: typeof(Color),
            declaringType: typeof(Color),
            defaultValue: Colors.Black);

    public static readonly BindableProperty UnderlineColorProperty =
        BindableProperty.Create(
            propertyName: "UnderlineColor",
            returnType: typeof(Color),
            declaringType: typeof(Color),
            defaultValue: Colors.Black);

    /// <summary>
    /// The default limit is 256 characters.
    /// </summary>
    public static readonly BindableProperty MaxLengthProperty =
        BindableProperty.Create(
            propertyName: "MaxLength",
            returnType: typeof(int),
            declaringType: typeof(int),
            defaultValue: 256);

    /// <summary>
    /// The command runs after the label animation in Handle_Focused, and only when CanExecute(null)
    /// returns true.
    /// </summary>
    public static readonly BindableProperty FocusCommandProperty =
        BindableProperty.Create(
            propertyName: "FocusCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(NoKeyboardFloatingLabelInput),
            defaultValue: null);

    public static readonly BindableProperty UnfocusCommandProperty =
        BindableProperty.Create(
            propertyName: "UnfocusCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(NoKeyboardFloatingLabelInput),
            defaultValue: null);

    /// <summary>
    /// TextInitCap takes precedence when both it and TextAllCaps are set. Either one only affects
    /// text typed while the entry is focused.
    /// </summary>
    public static readonly BindableProperty TextInitCapProperty =
        BindableProperty.Create(
            propertyName: "TextInitCap",
            returnType: typeof(bool),
            declaringType: typeof(bool),
            defaultValue: false);

    public static readonly BindableProperty TextAllCapsProperty =
        BindableProperty.Create(
            propertyName: "TextAllCaps",
            returnType: typeof(bool),
            declaringType: typeof(bool),
            defaultValue: false);
}
