/*
 * Code-behind for a MAUI view; its XAML markup builds the visible content.
 */
using Microsoft.Maui.Controls;

namespace Logbook.MAUI.Features.Menu.Views;

public partial class FlyoutHeader : ContentView
{
    public FlyoutHeader()
    {
        InitializeComponent();
    }
}
