/*
 * Navigates by route with optional parameters and goes back, without animation by default; route
 * parameters can be read back by key as typed values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Logbook.MAUI.Core.Navigation;

public interface INavigationService
{
	IDictionary<string, object> RouteParameters { get; }
	
	Task NavigateToAsync(string route, bool animate = false, IDictionary<string, object> routeParameters = null);

	Task GoBackAsync(bool animate = false);
	
	T GetParameter<T>(string key);
}
