/*
 * Code-behind for the second registration step. It passes each date pick to its view model and
 * unfocuses the day, month and year pickers whenever the view model raises its refresh request.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.UI;
using Logbook.MAUI.UI.Controls;
using Logbook.MAUI.UI.Extensions;

namespace Logbook.MAUI.Features.Register.Views;

[ExcludeFromCodeCoverage]
public partial class RegisterStepTwoView : BaseContentView
{
    private RegisterStepTwoViewModel _viewModel;

    public RegisterStepTwoView(RegisterStepTwoViewModel viewModel) :
        base(viewModel)
    {
        _viewModel = viewModel;
        InitializeComponent();

        // Subscribed after InitializeComponent, so the pickers that ResetPicker touches already
        // exist when the event fires.
        _viewModel.RefreshPickerRequested += ResetPicker;

        FirstNameEntry.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeWord);
        LastNameEntry.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeWord);
    }

    private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
    {
        _viewModel.OnDateSelection();
    }

    public void ResetPicker()
    {
        DayPicker.UnFocusPicker();
        MonthPicker.UnFocusPicker();
        YearPicker.UnFocusPicker();
    }
}
