/*
 * Code-behind for a profile form view: it passes its ChangeHoursFormViewModel to the
 * BaseContentView constructor, then builds the XAML-defined content.
 */
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.UI;
using Logbook.MAUI.UI.Controls;
using Logbook.MAUI.UI.Extensions;

namespace Logbook.MAUI.Features.Profile.Views;

public partial class ChangeHoursFormView : BaseContentView
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public ChangeHoursFormView(ChangeHoursFormViewModel viewModel) : base(viewModel)
    {
        // Builds the controls declared in the view's XAML, after the base constructor has already
        // received the view model.
        InitializeComponent();
    }
}
