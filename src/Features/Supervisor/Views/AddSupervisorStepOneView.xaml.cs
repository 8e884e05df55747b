/*
 * Code-behind for the first supervisor form step; its view model arrives through the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Views;

namespace Logbook.MAUI.Features.Supervisor.Views;

[ExcludeFromCodeCoverage]
public partial class AddSupervisorStepOneView : BaseContentView
{
    public AddSupervisorStepOneView(AddSupervisorStepOneViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();

        // Both name entries capitalise each typed word, so names start with capitals.
        FirstNameEntry.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeWord);
        LastNameEntry.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeWord);
    }
}
