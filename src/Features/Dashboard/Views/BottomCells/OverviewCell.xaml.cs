using Logbook.MAUI.UI;

namespace Logbook.MAUI.Features.Dashboard.Views.BottomCells;

/// <summary>
///     A Cell that is diplayed in the Dashboard View BottomModal
/// </summary>
public partial class OverviewCell
{
  /// <summary>
  ///     Constructor
  /// </summary>
  public OverviewCell()
  {
    // Loads the XAML row; the three totals bind to DashboardPageViewModel properties.
    InitializeComponent();
  }
}
