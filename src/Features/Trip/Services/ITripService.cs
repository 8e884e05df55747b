/*
 * Declares trip list queries: all trips, plus separate approved, pending and rejected lists, each
 * returned as a task.
 */
using Logbook.MAUI.Features.Trip.Models;

namespace Logbook.MAUI.Features.Trip.Services;

public interface ITripService
{
    Task<List<TripDTO>> GetAllTrips();
    Task<List<TripDTO>> GetApprovedTrips();
    Task<List<TripDTO>> GetPendingTrips();
    Task<List<TripDTO>> GetRejectedTrips();
}
