/*
 * Grid subclass whose layout and children come from its XAML markup via InitializeComponent.
 */
using Microsoft.Maui.Controls;

namespace Logbook.MAUI.Features.Dashboard.Views
{
	public partial class HeaderView : Grid
	{
		public HeaderView()
		{
			InitializeComponent();
		}
	}
}
