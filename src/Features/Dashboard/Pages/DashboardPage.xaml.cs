/*
 * Dashboard page code-behind that passes the received view model to the shared base page, then
 * builds the page's XAML-declared controls.
 */
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Dashboard.Resources;
using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.Features.Dashboard.Pages;

[ExcludeFromCodeCoverage]
public partial class DashboardPage : BaseContentPage
{
	public DashboardPage(DashboardPageViewModel viewModel) : base(viewModel)
	{
        InitializeComponent();
    }
}
