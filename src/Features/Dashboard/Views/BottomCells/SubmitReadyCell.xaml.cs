/*
 * Code-behind for a StackLayout list cell whose visible content is declared in its paired XAML
 * markup.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Dashboard.Pages;
using Logbook.MAUI.UI;
using Logbook.MAUI.UI.Extensions;
using Logbook.MAUI.Features.Dashboard.Resources;

namespace Logbook.MAUI.Features.Dashboard.Views.BottomCells;

/// <summary>
/// List cell for submit available
/// </summary>
[ExcludeFromCodeCoverage]
public partial class SubmitReadyCell : StackLayout
{
    public SubmitReadyCell()
    {
        // Builds the child views declared in the XAML; without this call the cell shows none of
        // them.
        InitializeComponent();
    }
}
