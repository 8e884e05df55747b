/*
 * Code-behind for a MAUI content view whose constructor only loads its XAML-declared layout.
 */
using Logbook.MAUI.Features.Common.Views;
using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.Features.Dashboard.Views;

[ExcludeFromCodeCoverage]
public partial class ApprovedTripListItemView : ContentView
{
    public ApprovedTripListItemView()
    {
        // Creates the XAML-declared child elements, so they exist only after this call.
        InitializeComponent();
    }
}
