/*
 * Reads the signed-in driver's trips from the local database, taking the driver id from secure
 * storage under "user_id" on every call. Each query lists the newest StartTripTime first and maps
 * rows to TripDTO, returning null rather than an empty list when nothing matches.
 */
using AutoMapper;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Features.Trip.Models;

namespace Logbook.MAUI.Features.Trip.Services;

public class TripService : ITripService
{
    private readonly IDriverDependentRepository<Core.Database.Models.Trip> tripRepository;
    private readonly ISecureStorageService secureStorageService;
    private readonly IMapper mapper;

    public TripService(IDriverDependentRepository<Core.Database.Models.Trip> tripRepository, ISecureStorageService secureStorageService, IMapper mapper)
    {
        this.tripRepository = tripRepository;
        this.secureStorageService = secureStorageService;
        this.mapper = mapper;
    }

    public async Task<List<TripDTO>> GetAllTrips()
    {
        // Returns all of the driver's trips, whatever their Rejected or Validated flags.
        var query = @"SELECT * FROM Trip T WHERE T.DriverItemGuid = ? ORDER BY StartTripTime DESC";

        string userId = await secureStorageService.GetAsync("user_id");
        var trips = await tripRepository.FindAsync(query, userId);

        if (trips == null || trips.Count == 0)
            return null;

        return mapper.Map<List<TripDTO>>(trips);
    }

    public async Task<List<TripDTO>> GetRejectedTrips()
    {
        var query = "SELECT * FROM Trip T WHERE T.DriverItemGuid = ? AND T.Rejected = 1 ORDER BY StartTripTime DESC";

        string userId = await secureStorageService.GetAsync("user_id");
        var trips = await tripRepository.FindAsync(query, userId);

        if (trips == null || trips.Count == 0)
            return null;

        return mapper.Map<List<TripDTO>>(trips);
    }

    public async Task<List<TripDTO>> GetPendingTrips()
    {
        // Pending means a trip is neither rejected nor validated.
        var query = "SELECT * FROM Trip T WHERE T.DriverItemGuid = ? AND T.Rejected = 0 AND T.Validated = 0 ORDER BY StartTripTime DESC";

        string userId = await secureStorageService.GetAsync("user_id");
        var trips = await tripRepository.FindAsync(query, userId);

        if (trips == null || trips.Count == 0)
            return null;

        return mapper.Map<List<TripDTO>>(trips);
    }

    public async Task<List<TripDTO>> GetApprovedTrips()
    {
        // Approved checks only Validated, so a trip flagged both validated and rejected appears
        // both here and in the rejected list.
        var query = "SELECT * FROM Trip T WHERE T.DriverItemGuid = ? AND T.Validated = 1 ORDER BY StartTripTime DESC";

        string userId = await secureStorageService.GetAsync("user_id");
        var trips = await tripRepository.FindAsync(query, userId);

        if (trips == null || trips.Count == 0)
            return null;

        return mapper.Map<List<TripDTO>>(trips);
    }
}
