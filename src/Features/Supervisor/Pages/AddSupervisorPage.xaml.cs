/*
 * Builds the add-supervisor page from three step views, each bound to the matching step view model
 * on the page's view model and placed in the Step1 to Step3 containers, and resets the step-two
 * picker whenever that step's view model asks for a refresh.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Supervisor.Views;

namespace Logbook.MAUI.Features.Supervisor.Pages;

[ExcludeFromCodeCoverage]
public partial class AddSupervisorPage : BaseContentPage
{
    private readonly AddSupervisorPageViewModel _viewModel;

    public AddSupervisorPage(AddSupervisorPageViewModel viewModel) : base(viewModel)
    {
        _viewModel = viewModel;

        // Must run before InitStepViews, since it sets up the Step1 to Step3 elements that get
        // filled there.
        InitializeComponent();
        
        InitStepViews();
    }

    private void InitStepViews()
    {
        var stepOneView = new AddSupervisorStepOneView(_viewModel.AddSupervisorStepOneViewModel);
        var stepTwoView = new AddSupervisorStepTwoView(_viewModel.AddSupervisorStepTwoViewModel);
        var stepThreeView = new AddSupervisorStepThreeView(_viewModel.AddSupervisorStepThreeViewModel);
        
        _viewModel.AddSupervisorStepTwoViewModel.RefreshPickerRequested += RefreshSupervisorPicker;
    
        Step1.Content = stepOneView;
        Step2.Content = stepTwoView;
        Step3.Content = stepThreeView;
    }
    
    private void RefreshSupervisorPicker()
    {
        // The cast gives null if Step2 holds another kind of content, so the reset is skipped
        // instead of throwing.
        var stepTwoView = Step2.Content as AddSupervisorStepTwoView;
        stepTwoView?.ResetPicker();
    }
}
