/*
 * Page code-behind that takes its view model through the constructor, passes it to the shared base
 * page, then loads its XAML layout.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Supervisor.Resources;

namespace Logbook.MAUI.Features.Supervisor.Pages;

[ExcludeFromCodeCoverage]
public partial class SupervisorListViewPage : BaseContentPage
{
    public SupervisorListViewPage(SupervisorListViewPageViewModel viewModel) : base(viewModel)
    {
        // Builds the controls declared in the page's XAML, after the base constructor has already
        // received the view model.
        InitializeComponent();
    }
}
