/*
 * Lays out a row of DashboardHoursView tiles from the bound Items list, one per item, each in its
 * own column of row 0, and turns a tap on a tile into SelectedItemCommand with that tile's column
 * index. The first render with no children builds the tiles. After that, a new list only updates
 * Hours on the existing tiles.
 */
using Logbook.MAUI.Features.Dashboard.Models;
using Logbook.MAUI.Features.Dashboard.Views;

namespace Logbook.MAUI.Features.Dashboard.Controls;

public class DashboardTopViewControl : Grid
{
    /// <summary>
    /// Setting Items calls ItemsChanged. With the null default, nothing renders until a list is
    /// bound.
    /// </summary>
    public static readonly BindableProperty ItemsProperty =
        BindableProperty.Create(
            nameof(Items),
            typeof(IList<TopHoursModel>),
            typeof(DashboardTopViewControl),
            null,
            BindingMode.OneWay,
            null,
            ItemsChanged);

    public static readonly BindableProperty SelectedItemCommandProperty =
        BindableProperty.Create(
            nameof(SelectedItemCommand),
            typeof(System.Windows.Input.ICommand),
            typeof(DashboardTopViewControl),
            null,
            BindingMode.OneWay);

    public IList<TopHoursModel> Items
    {
        get => (IList<TopHoursModel>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    public System.Windows.Input.ICommand SelectedItemCommand
    {
        get => (System.Windows.Input.ICommand)GetValue(SelectedItemCommandProperty);
        set => SetValue(SelectedItemCommandProperty, value);
    }

    private static void ItemsChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        // A null value, or a value that is not an IList of TopHoursModel, is ignored and the
        // current tiles stay as they are.
        if (bindable is DashboardTopViewControl self && newvalue is IList<TopHoursModel> items)
        {
            self.RenderItems(items);
        }
    }

    private void RenderItems(IList<TopHoursModel> items)
    {
        //Make sure re-render doesnt result in an app crash when and empty collection is passed down
        if (Children.Any())
        {
            // Once tiles exist, only Hours is copied across, up to the shorter of the two counts.
            // Example: with 3 tiles and 2 items, tiles 0 and 1 are updated and tile 2 keeps its
            // old Hours. Extra items are not added, and icon, color and postfix stay unchanged.
            for (int i = 0; i < Children.Count && i < items.Count; i++)
            {
                var item = Children[i];
                var model = items[i];

                if (item is DashboardHoursView view)
                {
                    view.Hours = model.Hours;
                }
            }
            return;
        }

        Children.Clear();

        ColumnSpacing = 12;
        for (int i = 0; i < items.Count; i++)
        {
            var item = items[i];

            // Position stores the column index, which the tap handler later passes to the command.
            var newView = new DashboardHoursView
            {
                BindingContext = item,
                TextColor = item.TextColor,
                Icon = item.Icon,
                Hours = item.Hours,
                Postfix = item.Postfix,
                Position = i
            };

            var tapGestureRecogniser = new TapGestureRecognizer();
            tapGestureRecogniser.Tapped += TapGestureRecogniserOnTapped;

            newView.GestureRecognizers.Add(tapGestureRecogniser);

            // Places the tile in column i of row 0, so tiles run left to right in list order.
            this.Add(newView, i, 0);
        }
    }

    private void TapGestureRecogniserOnTapped(object? sender, TappedEventArgs e)
    {
        if (sender is not DashboardHoursView view)
        {
            return;
        }

        // Sends the tapped tile's column index as the command parameter; the second tile sends 1.
        SelectedItemCommand.Execute(view.Position);
    }
}
