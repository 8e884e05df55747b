/*
 * Code-behind for a Grid whose layout comes from its paired XAML markup.
 */
using Logbook.MAUI.UI;

namespace Logbook.MAUI.Features.Dashboard.Views.BottomCells
{
	public partial class UnApprovedTripsCell : Grid
	{
        /// <summary>
        /// InitializeComponent builds the XAML-declared children; without it the grid stays empty.
        /// </summary>
        public UnApprovedTripsCell() => InitializeComponent();
    }
}
