/*
 * XAML view whose constructor takes a view model and passes it to BaseContentView.
 */
using Logbook.MAUI.Features.Common.Views;

namespace Logbook.MAUI.Features.Profile.Views;

public partial class ChangeHoursReasonView : BaseContentView
{
    public ChangeHoursReasonView(ChangeHoursReasonViewModel viewModel) : base(viewModel)
    {
        // Builds the controls declared in the paired XAML markup.
        InitializeComponent();
    }
}
