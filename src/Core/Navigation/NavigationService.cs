using Microsoft.Maui.Controls;

namespace Logbook.MAUI.Core.Navigation;

/// <summary>
/// Navigates through the Shell. The parameters of the last navigation are kept for GetParameter
/// and passed to the Shell, which hands them to IQueryAttributable view models.
/// </summary>
public class NavigationService : INavigationService
{
	public IDictionary<string, object> RouteParameters { get; private set; } = new Dictionary<string, object>();

	public Task NavigateToAsync(string route, bool animate = false, IDictionary<string, object> routeParameters = null)
	{
		RouteParameters = routeParameters ?? new Dictionary<string, object>();

		return routeParameters == null
			? Shell.Current.GoToAsync(route, animate)
			: Shell.Current.GoToAsync(route, animate, routeParameters);
	}

	public Task GoBackAsync(bool animate = false) => Shell.Current.GoToAsync("..", animate);

	/// <summary>
	/// Default when the key is missing or holds another type.
	/// </summary>
	public T GetParameter<T>(string key)
		=> RouteParameters.TryGetValue(key, out var value) && value is T typed ? typed : default;
}
