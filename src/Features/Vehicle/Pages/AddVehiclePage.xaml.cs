/*
 * Builds the add-vehicle page around its view model, then sets the keyboards of its two text
 * entries.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Vehicle.Pages;

[ExcludeFromCodeCoverage]
public partial class AddVehiclePage : BaseContentPage {
    public AddVehiclePage( AddVehicleViewModel viewModel ) : base( viewModel ) {
        this.InitializeComponent();
        // This must follow InitializeComponent, which creates the entries. Aliases get sentence
        // capitals; number plates get every character capitalized.
        this.AliasEntry.Keyboard = Keyboard.Create( KeyboardFlags.CapitalizeSentence );
        this.NumberPlateEntry.Keyboard = Keyboard.Create( KeyboardFlags.CapitalizeCharacter );
    }
}
