/*
 * Code-behind for a Grid whose layout comes from its XAML markup, excluded from code-coverage
 * measurement.
 */
using Logbook.MAUI.Features.Dashboard.Pages;
using Logbook.MAUI.Features.Dashboard.Resources;
using Logbook.MAUI.UI;
using Logbook.MAUI.UI.Extensions;

namespace Logbook.MAUI.Features.Dashboard.Views.BottomCells;
using System.Diagnostics.CodeAnalysis;
[ExcludeFromCodeCoverage]
public partial class ChangeHoursCell : Grid
{
    public ChangeHoursCell()
    {
        // This builds the children declared in the XAML; without it the cell would stay an empty
        // Grid.
        InitializeComponent();
    }
}
