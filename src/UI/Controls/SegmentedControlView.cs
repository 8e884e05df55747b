/*
 * Builds one Button per entry of TabItemTexts in a Grid of equal star columns and repaints the
 * buttons whenever the index or any of the four colours changes. BuildTabs runs only when the
 * TabItemTexts list is replaced, not when its contents change. ShowSelection is the shared
 * repaint, called after every rebuild and from each colour and index callback. A tap goes through
 * SelectTab, which ignores the already selected tab, writes SelectedTabIndex and only then offers
 * the index to the command.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Logbook.MAUI.UI.Controls;

/// <summary>
/// Tabs side by side, one button per text in TabItemTexts. The selected tab shows TintColor behind
/// SelectedTextColor, the others FillColor behind TextColor. Tapping another tab sets
/// SelectedTabIndex, which flows back to the bound index, and then runs SelectedTabChangedCommand
/// with the new index.
/// </summary>
[ExcludeFromCodeCoverage]
public class SegmentedControlView : ContentView
{
    /// <summary>
    /// No default, so there are no tabs until a list is set. Setting null later clears every tab,
    /// because BuildTabs counts a null list as 0.
    /// </summary>
    public static readonly BindableProperty TabItemTextsProperty =
        BindableProperty.Create(nameof(TabItemTexts), typeof(IList<string>), typeof(SegmentedControlView),
            propertyChanged: (bindable, _, _) => ((SegmentedControlView)bindable).BuildTabs());

    /// <summary>
    /// The value is not checked against the tab count. An index outside 0 to Count-1 leaves every
    /// tab drawn as unselected.
    /// </summary>
    public static readonly BindableProperty SelectedTabIndexProperty =
        BindableProperty.Create(nameof(SelectedTabIndex), typeof(int), typeof(SegmentedControlView), 0, BindingMode.TwoWay,
            propertyChanged: (bindable, _, _) => ((SegmentedControlView)bindable).ShowSelection());

    public static readonly BindableProperty SelectedTabChangedCommandProperty =
        BindableProperty.Create(nameof(SelectedTabChangedCommand), typeof(ICommand), typeof(SegmentedControlView));

    /// <summary>
    /// Every colour property is made through CreateColorProperty, so changing any of them repaints
    /// all tabs.
    /// </summary>
    public static readonly BindableProperty FillColorProperty = CreateColorProperty(nameof(FillColor), Colors.White);

    public static readonly BindableProperty TintColorProperty = CreateColorProperty(nameof(TintColor), Colors.SegmentedControlTintColor);

    public static readonly BindableProperty TextColorProperty = CreateColorProperty(nameof(TextColor), Colors.SegmentedControlTintColor);

    public static readonly BindableProperty SelectedTextColorProperty = CreateColorProperty(nameof(SelectedTextColor), Colors.White);

    private readonly Grid _tabs = new() { ColumnSpacing = 2, Padding = 2 };

    public SegmentedControlView()
    {
        // _tabs is the only content and is never replaced; BuildTabs changes its children in
        // place.
        Content = _tabs;
    }

    public IList<string> TabItemTexts
    {
        get => (IList<string>)GetValue(TabItemTextsProperty);
        set => SetValue(TabItemTextsProperty, value);
    }

    public int SelectedTabIndex
    {
        get => (int)GetValue(SelectedTabIndexProperty);
        set => SetValue(SelectedTabIndexProperty, value);
    }

    public ICommand SelectedTabChangedCommand
    {
        get => (ICommand)GetValue(SelectedTabChangedCommandProperty);
        set => SetValue(SelectedTabChangedCommandProperty, value);
    }

    public Color FillColor
    {
        get => (Color)GetValue(FillColorProperty);
        set => SetValue(FillColorProperty, value);
    }

    public Color TintColor
    {
        get => (Color)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public Color SelectedTextColor
    {
        get => (Color)GetValue(SelectedTextColorProperty);
        set => SetValue(SelectedTextColorProperty, value);
    }

    /// <summary>
    /// All four colours share one callback that ignores the old and new values, since ShowSelection
    /// repaints every tab from the current properties.
    /// </summary>
    private static BindableProperty CreateColorProperty(string name, Color defaultColor) =>
        BindableProperty.Create(name, typeof(Color), typeof(SegmentedControlView), defaultColor,
            propertyChanged: (bindable, _, _) => ((SegmentedControlView)bindable).ShowSelection());

    private void BuildTabs()
    {
        // Column definitions are cleared along with the children, so a shorter list does not leave
        // empty star columns taking width.
        _tabs.Clear();
        _tabs.ColumnDefinitions.Clear();

        for (var i = 0; i < (TabItemTexts?.Count ?? 0); i++)
        {
            // A for loop has one shared i, so without this copy every Clicked handler would see
            // the final count instead of its own tab's index.
            var index = i;
            var tab = new Button { Text = TabItemTexts[i], FontSize = 14, CornerRadius = 4, Padding = 6 };
            tab.Clicked += (_, _) => SelectTab(index);
            // Star columns split the width evenly; three tabs each get a third.
            _tabs.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            _tabs.Add(tab, i);
        }

        // Needed because new buttons have no colours yet, and SelectedTabIndex has not changed, so
        // its own callback would not run.
        ShowSelection();
    }

    private void SelectTab(int index)
    {
        // Tapping the tab that is already selected does nothing, and the command is not run.
        if (index == SelectedTabIndex)
            return;

        // Setting the index first repaints the tabs and passes the value back through the TwoWay
        // binding. The command is skipped when it is null or its CanExecute returns false, and the
        // selection is not undone in that case.
        SelectedTabIndex = index;
        if (SelectedTabChangedCommand?.CanExecute(index) == true)
            SelectedTabChangedCommand.Execute(index);
    }

    private void ShowSelection()
    {
        for (var i = 0; i < _tabs.Count; i++)
        {
            // Every child of _tabs is a button added by BuildTabs, in column order, so child i is
            // tab i and the cast holds.
            var tab = (Button)_tabs[i];
            var selected = i == SelectedTabIndex;
            tab.BackgroundColor = selected ? TintColor : FillColor;
            tab.TextColor = selected ? SelectedTextColor : TextColor;
        }
    }
}
