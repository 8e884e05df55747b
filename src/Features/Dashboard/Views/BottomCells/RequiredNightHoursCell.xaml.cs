/*
 * Grid cell whose layout is defined in its paired XAML.
 */
namespace Logbook.MAUI.Features.Dashboard.Views.BottomCells;

public partial class RequiredNightHoursCell : global::Microsoft.Maui.Controls.Grid
{
	public RequiredNightHoursCell()
	{
		// Builds the XAML-declared children; without it the grid stays empty.
		InitializeComponent();
	}
}
