/*
 * Code-behind for a XAML-defined view; its constructor only loads the markup layout.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Dashboard.Pages;
using Logbook.MAUI.UI;
using Logbook.MAUI.UI.Extensions;

namespace Logbook.MAUI.Features.Dashboard.Views;

[ExcludeFromCodeCoverage]
public partial class BottomView
{
    public BottomView()
    {
        // Builds the elements declared in XAML; they don't exist before this call.
        InitializeComponent();
    }
}
