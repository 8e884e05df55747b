namespace Logbook.MAUI.Features.Dashboard.Views.BottomCells;

/// <summary>
/// Cell showing the sync status.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public partial class SyncStatusCell : Grid
{
	/// <summary>
	/// Initializes an instance of the <see cref="SyncStatusCell"/> class
	/// </summary>
	public SyncStatusCell()
	{
		// Loads the XAML; its bindings expect a DashboardPageViewModel as BindingContext, supplied
		// by the parent.
		InitializeComponent();
	}
}
