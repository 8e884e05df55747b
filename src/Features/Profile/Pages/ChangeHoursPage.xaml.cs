/*
 * Builds a page that hosts two step views, a reason picker and an hours form, each bound to a
 * child view model of the page's view model.
 */
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Supervisor.Converters;

namespace Logbook.MAUI.Features.Profile.Pages;


public partial class ChangeHoursPage : BaseContentPage
{
    private ChangeHoursPageViewModel _viewmodel;

	public ChangeHoursPage(ChangeHoursPageViewModel viewModel) : base(viewModel)
	{
        InitializeComponent();
        _viewmodel = viewModel;
        // Must follow InitializeComponent, which creates the named containers this method fills.
        InitStepViews();
    }

    private void InitStepViews() 
    {

        var reasonView = new Features.Profile.Views.ChangeHoursReasonView(_viewmodel.SelectReasonViewModel);
        var formView = new Features.Profile.Views.ChangeHoursFormView(_viewmodel.FormViewModel);

        SelectReasonContainer.Content = reasonView;
        ChangeHoursFormContainer.Content = formView;
    }
}
