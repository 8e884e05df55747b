using Logbook.MAUI.Features.Common.Views;

namespace Logbook.MAUI.Features.Trip.Models;

/// <summary>
/// The trips of one month in the trip list; Name is the group's heading.
/// </summary>
public class TripGrouped : List<TripListItemViewModel>
{
    public string Name { get; }

    public TripGrouped(string name, IEnumerable<TripListItemViewModel> trips) : base(trips)
    {
        Name = name;
    }
}
