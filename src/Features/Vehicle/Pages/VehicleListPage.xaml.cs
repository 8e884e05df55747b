using System.Diagnostics.CodeAnalysis;

using CommunityToolkit.Mvvm.Input;

using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Vehicle.Resources;
using Logbook.MAUI.UI;
using Logbook.MAUI.UI.Extensions;

namespace Logbook.MAUI.Features.Vehicle.Pages;

[ExcludeFromCodeCoverage]
public partial class VehicleListPage : BaseContentPage
{
	/// <summary>
	/// The view model is handed to the base page, which sets it as the binding context
	/// for the compiled bindings.
	/// </summary>
	public VehicleListPage( VehicleListPageViewModel viewModel ) : base( viewModel )
	{
		// This must run before any binding in the XAML can resolve against the view model.
		this.InitializeComponent();
	}
}
