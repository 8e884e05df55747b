using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Maui.Core;

namespace Logbook.MAUI.UI.Controls;

/// <summary>
/// An entry whose title sits in the entry as a placeholder while it is empty and unfocused, and
/// floats above it, smaller and in the text colour, once it is focused or holds text. Built like
/// NoKeyboardFloatingLabelInput, over a plain Entry.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class FloatingLabelInput : ContentView
{
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(FloatingLabelInput), string.Empty,
            BindingMode.TwoWay, propertyChanged: HandleTextChanged);

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(FloatingLabelInput), string.Empty);

    public static readonly BindableProperty IsPasswordProperty =
        BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(FloatingLabelInput), false);

    public static readonly BindableProperty KeyboardProperty =
        BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(FloatingLabelInput), Keyboard.Default,
            coerceValue: (_, value) => (Keyboard)value ?? Keyboard.Default);

    public static readonly BindableProperty MaxLengthProperty =
        BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(FloatingLabelInput), 256);

    public static readonly BindableProperty TextInitCapProperty =
        BindableProperty.Create(nameof(TextInitCap), typeof(bool), typeof(FloatingLabelInput), false);

    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(FloatingLabelInput), Colors.Black,
            propertyChanged: (bindable, _, _) => ((FloatingLabelInput)bindable).ShowTitleColour());

    public static readonly BindableProperty PlaceholderColorProperty =
        BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(FloatingLabelInput), Colors.EntryPlaceholderColor,
            propertyChanged: (bindable, _, _) => ((FloatingLabelInput)bindable).ShowTitleColour());

    public static readonly BindableProperty UnderlineColorProperty =
        BindableProperty.Create(nameof(UnderlineColor), typeof(Color), typeof(FloatingLabelInput), Colors.Black);

    /// <summary>
    /// 18 matches the entry's FontSize, so the unfloated title sits where typed text appears. -24
    /// lifts it above the 46-high entry.
    /// </summary>
    private const double PlaceholderFontSize = 18;
    private const double TitleFontSize = 14;
    private const double TopMargin = -24;

    private bool _isFloated;

    public FloatingLabelInput()
    {
        InitializeComponent();

        LabelTitle.FontSize = PlaceholderFontSize;
        ShowTitleColour();
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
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

    public int MaxLength
    {
        get => (int)GetValue(MaxLengthProperty);
        set => SetValue(MaxLengthProperty, value);
    }

    /// <summary>
    /// Upper-cases the first character as it is typed, for names.
    /// </summary>
    public bool TextInitCap
    {
        get => (bool)GetValue(TextInitCapProperty);
        set => SetValue(TextInitCapProperty, value);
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

    /// <summary>
    /// While the entry has focus the title is already floated, so only the capitalisation applies.
    /// Otherwise the title snaps to match the text: floated with text, placeholder without.
    /// </summary>
    private static async void HandleTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var input = (FloatingLabelInput)bindable;
        var text = newValue as string;

        if (input.EntryField.IsFocused)
        {
            // Writing the entry pushes the result back into Text; the second pass gives the same
            // string, so it stops there.
            if (input.TextInitCap && !string.IsNullOrEmpty(text))
                input.EntryField.Text = char.ToUpper(text[0]) + text[1..];
            return;
        }

        if (!string.IsNullOrEmpty(text))
            await input.TransitionToTitle(false);
        else
            await input.TransitionToPlaceholder(false);
    }

    private async void Handle_Focused(object sender, FocusEventArgs e)
    {
        if (string.IsNullOrEmpty(Text))
            await TransitionToTitle(true);
    }

    private async void Handle_Unfocused(object sender, FocusEventArgs e)
    {
        if (string.IsNullOrEmpty(Text))
            await TransitionToPlaceholder(true);
    }

    /// <summary>
    /// The title lies over the entry and can take the tap, so the tap is passed on as focus.
    /// </summary>
    private void OnTouchGestureCompleted(object sender, TouchGestureCompletedEventArgs e)
    {
        if (IsEnabled)
            EntryField.Focus();
    }

    private async Task TransitionToTitle(bool animated)
    {
        _isFloated = true;
        ShowTitleColour();

        if (animated)
        {
            // Moving and shrinking run together, so both finish after 100 ms.
            await Task.WhenAll(LabelTitle.TranslateTo(0, TopMargin, 100), SizeTo(TitleFontSize));
        }
        else
        {
            LabelTitle.TranslationY = TopMargin;
            LabelTitle.FontSize = TitleFontSize;
        }
    }

    private async Task TransitionToPlaceholder(bool animated)
    {
        _isFloated = false;
        ShowTitleColour();

        if (animated)
        {
            await Task.WhenAll(LabelTitle.TranslateTo(0, 0, 100), SizeTo(PlaceholderFontSize));
        }
        else
        {
            LabelTitle.TranslationY = 0;
            LabelTitle.FontSize = PlaceholderFontSize;
        }
    }

    /// <summary>
    /// The floated title takes the text colour, the placeholder the placeholder colour.
    /// </summary>
    private void ShowTitleColour()
    {
        LabelTitle.TextColor = _isFloated ? TextColor : PlaceholderColor;
    }

    /// <summary>
    /// Animates FontSize over 100 ms. Reusing the handle aborts a running size animation, so quick
    /// focus changes don't fight; the task completes either way.
    /// </summary>
    private Task SizeTo(double fontSize)
    {
        var taskCompletionSource = new TaskCompletionSource<bool>();

        LabelTitle.Animate("size", input => LabelTitle.FontSize = input, LabelTitle.FontSize, fontSize, 5, 100,
            Easing.Linear, finished: (_, cancelled) => taskCompletionSource.SetResult(cancelled));

        return taskCompletionSource.Task;
    }
}
