/*
 * Creates the start-up page, handing its view model to the base page before loading the XAML.
 */
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.UI;

namespace Logbook.MAUI.Features.StartUp.Pages;
public partial class StartUpPage : BaseContentPage
{
    public StartUpPage(StartUpPageViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }
}
