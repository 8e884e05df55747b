/*
 * Grid-based cell whose child content is built from its paired XAML.
 */
using Microsoft.Maui.Controls;

namespace Logbook.MAUI.Features.Dashboard.Views.BottomCells
{
    public partial class LogbookLockedCell : Grid
    {
        public LogbookLockedCell()
        {
            // Creates the XAML-declared children at construction.
            InitializeComponent();
        }
    }
}
