/*
 * Builds and maintains a driver's trips in the local database, reading the driver id from secure
 * storage under "user_id" on each call. The supervisor and vehicle queries rank entries by trip
 * usage, and SelectSupervisor and SelectVehicle pick a default from those ranked lists.
 * AddOrUpdateTripAsync stamps a trip, splits its duration into day and dark minutes and makes sure
 * a TripValidation row exists. It then hands off to UpsertTripAsync, which writes only when
 * HasTripChanged reports a difference. Changes are announced through the messenger so listeners
 * can refresh or sync, and a delete also recalculates driver-trainer hours.
 */
using AutoMapper;
using Logbook.MAUI.Core.Api;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Logging;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Synchronisation.Services;
using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Vehicle.Models;
using Newtonsoft.Json;

namespace Logbook.MAUI.Features.Trip.Services;

public class AddTripService : IAddTripService
{
    private readonly IDriverDependentRepository<Core.Database.Models.Supervisor> supervisorRepository;
    private readonly IDriverDependentRepository<Core.Database.Models.Vehicle> vehicleRepository;
    private readonly IDriverDependentRepository<Core.Database.Models.Trip> tripRepository;
    private readonly IDriverDependentRepository<TripValidation> tripValidationRepository;
    private readonly ILogbookApi api;
    private readonly ISyncService syncService;
    private readonly IMessengerService messengerService;
    private readonly ISecureStorageService secureStorageService;
    private readonly IMapper mapper;
    private readonly ILoggingService loggingService;

    public AddTripService(IDriverDependentRepository<Core.Database.Models.Supervisor> supervisorRepository, IDriverDependentRepository<Core.Database.Models.Vehicle> vehicleRepository, IDriverDependentRepository<Core.Database.Models.Trip> tripRepository, IDriverDependentRepository<TripValidation> tripValidationRepository,
        ILogbookApi api, ISyncService syncService, IMessengerService messengerService,
        ISecureStorageService secureStorageService, IMapper mapper, ILoggingService loggingService)
    {
        this.supervisorRepository = supervisorRepository;
        this.vehicleRepository = vehicleRepository;
        this.tripRepository = tripRepository;
        this.tripValidationRepository = tripValidationRepository;
        this.api = api;
        this.syncService = syncService;
        this.messengerService = messengerService;
        this.secureStorageService = secureStorageService;
        this.mapper = mapper;
        this.loggingService = loggingService;
    }

    public async Task<List<SupervisorDTO>> GetAllSupervisors()
    {
        // Counts joined Trip rows per supervisor, so one with many trips ranks first. A supervisor
        // with no trips still yields one null-joined row and counts as 1, the same as one with a
        // single trip. The latest TravelDate then breaks ties.
        var query = @"SELECT V.* FROM Supervisor V 
               LEFT JOIN 
                   Trip T ON V.ItemGuid = T.SupervisorItemGuid 
               WHERE V.DriverItemGuid = ? 
               GROUP BY V.ItemGuid 
               ORDER BY Count(V.ItemGuid) DESC, Max(T.TravelDate) DESC";

        string userId = await secureStorageService.GetAsync("user_id");
        List<Core.Database.Models.Supervisor> supervisors = await supervisorRepository.FindAsync(query, userId);

        // Callers get null, not an empty list, when the driver has no supervisors, and
        // SelectSupervisor checks for that null.
        if (supervisors == null || !supervisors.Any())
            return null;

        return mapper.Map<List<SupervisorDTO>>(supervisors);
    }

    public async Task<List<VehicleDTO>> GetAllVehicles()
    {
        // Same ranking as the supervisor query, keyed on Trip.VehicleItemGuid.
        var query = @"SELECT V.* FROM Vehicle V 
               LEFT JOIN 
                   Trip T ON V.ItemGuid = T.VehicleItemGuid 
               WHERE V.DriverItemGuid = ? 
               GROUP BY V.ItemGuid 
               ORDER BY Count(V.ItemGuid) DESC, Max(T.TravelDate) DESC";

        string userId = await secureStorageService.GetAsync("user_id");
        List<Core.Database.Models.Vehicle> vehicles = await vehicleRepository.FindAsync(query, userId);

        if (vehicles == null || !vehicles.Any())
            return null;

        return mapper.Map<List<VehicleDTO>>(vehicles);
    }

    public async Task<SupervisorDTO> SelectSupervisor(string supervisorGuid = null)
    {
        List<SupervisorDTO> supervisors = await GetAllSupervisors();

        if (supervisors == null)
            return null;

        // Without a guid a default is picked: the first favourite in ranked order, else the only
        // supervisor who is not a driver trainer when there is exactly one, else the top-ranked
        // supervisor. For example, two non-trainers and one trainer with no favourite gives the
        // top-ranked of all three.
        if (string.IsNullOrEmpty(supervisorGuid))
        {
            var favourite = supervisors.FirstOrDefault(s => s.IsFavourite);

            if (favourite is not null)
                return favourite;

            var supervisorsNotDriverTrainer = supervisors.Where(s => !s.IsDriverTrainer).ToList();

            return supervisorsNotDriverTrainer.Count == 1 ? supervisorsNotDriverTrainer.First() : supervisors.FirstOrDefault();
        }

        // With a guid the supervisor is loaded straight from the repository rather than from the
        // ranked list, but an empty list has already returned null above.
        Core.Database.Models.Supervisor selectedSupervisor = await supervisorRepository.GetAsync(s => s.ItemGuid == supervisorGuid);
        return mapper.Map<SupervisorDTO>(selectedSupervisor);
    }

    public async Task<VehicleDTO> SelectVehicle(string vehicleGuid = null)
    {
        List<VehicleDTO> vehicles = await GetAllVehicles();

        if (vehicles == null)
            return null;

        // Vehicles have no trainer rule: the favourite comes first, else the most-used vehicle.
        if (string.IsNullOrEmpty(vehicleGuid))
        {
            var favourite = vehicles.FirstOrDefault(s => s.IsFavourite);

            if (favourite is not null)
                return favourite;

            return vehicles.FirstOrDefault();
        }

        Core.Database.Models.Vehicle selectedVehicle = await vehicleRepository.GetAsync(s => s.ItemGuid == vehicleGuid);
        return mapper.Map<VehicleDTO>(selectedVehicle);
    }

    public async Task<int> FindLatestOdometerFromVehicle(string vehicleItemGuid)
    {
        // A null or empty guid returns 0 without touching the database.
        if (string.IsNullOrEmpty(vehicleItemGuid))
            return 0;

        // Runs against the Trip table through the vehicle repository and yields the highest end
        // odometer recorded for this vehicle.
        var query = "SELECT Max(EndOdometer) FROM Trip WHERE VehicleItemGuid = ?";
        return await vehicleRepository.ScalarAsync(query, vehicleItemGuid);
    }

    public async Task<TripDTO> GetTripAsync(string tripGuid)
    {
        // Any lookup or mapping exception is logged and turned into null, so callers cannot tell a
        // failure from a missing trip.
        try
        {
            Core.Database.Models.Trip trip = await GetTripItemAsync(tripGuid);
            return mapper.Map<TripDTO>(trip);
        }
        catch (Exception ex)
        {
            loggingService.LogException(ex);
            return null;
        }
    }

    /// <summary>
    /// Skips the write when the stored copy matches on every field HasTripChanged checks. AddAsync
    /// is used for both new and existing trips, and the message type depends on whether a stored
    /// copy was found.
    /// </summary>
    public async Task UpsertTripAsync(TripDTO tripItem)
    {
        TripDTO oldTrip = await GetTripAsync(tripItem.ItemGuid);

        if (!HasTripChanged(oldTrip, tripItem))
            return;

        Core.Database.Models.Trip trip = mapper.Map<Core.Database.Models.Trip>(tripItem);

        await tripRepository.AddAsync(trip);

        if (oldTrip is not null)
            messengerService.Send(new TripRefreshMessage(tripItem, TripCommandType.Update));
        else
            messengerService.Send(new TripRefreshMessage(tripItem, TripCommandType.Add));
    }

    public async Task DeleteTripAsync(string tripGuid)
    {
        // Returns silently if the trip or the driver id is missing, and logs any failure instead
        // of rethrowing it, so callers get no signal of either.
        try
        {
            var userId = await secureStorageService.GetAsync("user_id");

            Core.Database.Models.Trip tripFound = await GetTripItemAsync(tripGuid);

            if (tripFound is null || string.IsNullOrEmpty(userId))
                return;

            await tripRepository.DeleteAsync(tripFound);

            // After the repository delete, the UPDATE sets Validated and clears HasSyncOccured for
            // that guid, and the trip's TripValidation rows are removed.
            var tripQuery = "UPDATE Trip SET Validated = 1, HasSyncOccured = 0 WHERE ItemGuid = ?";
            var tripValidationQuery = "DELETE FROM TripValidation WHERE TripItemGuid = ?";
            await tripRepository.QueryAsync(tripQuery, tripGuid);
            await tripRepository.QueryAsync(tripValidationQuery, tripGuid);

            // Hours are recalculated before the refresh messages go out, so listeners that reload
            // see the recalculated values.
            await syncService.RecalculateAllDriverTrainerHoursAsync(userId);

            // The message carries the trip as it was loaded before deletion.
            messengerService.Send(new TripRefreshMessage(mapper.Map<TripDTO>(tripFound), TripCommandType.Delete));
            messengerService.Send(new DashboardRefreshMessage());
        }
        catch (Exception ex)
        {
            loggingService.LogException(ex);
        }
    }

    public async Task<bool> ResendEmailAsync(string tripGuid)
    {
        string userId = await secureStorageService.GetAsync("user_id");
        Core.Database.Models.Trip trip = await GetTripItemAsync(tripGuid);

        if (trip is null || string.IsNullOrEmpty(userId))
            return false;

        // SyncDate is set only on this in-memory copy, which is serialized whole into the request.
        // It is not saved to the repository here.
        trip.SyncDate = DateTime.UtcNow;

        // Utc handling makes DateTime values serialize as UTC in the JSON payload.
        var jsonSettings = new JsonSerializerSettings
        {
            DateTimeZoneHandling = DateTimeZoneHandling.Utc
        };

        var resendModel = new ResendEmailRequest
        {
            Id = trip.ItemGuid,
            DriverId = userId,
            Trip = JsonConvert.SerializeObject(trip, jsonSettings)
        };

        // The API result is returned directly, and exceptions are not caught in this method.
        return await api.ResendEmailAsync(resendModel);
    }

    /// <summary>
    /// Failures are logged and returned as null, which AddOrUpdateTripAsync treats as missing, so
    /// it then adds a new validation row.
    /// </summary>
    public async Task<TripValidationDTO> GetTripValidationAsync(string tripGuid)
    {
        try
        {
            TripValidation tripValidation = await tripValidationRepository.GetAsync(t => t.TripItemGuid == tripGuid);
            return mapper.Map<TripValidationDTO>(tripValidation);
        }
        catch (Exception ex)
        {
            loggingService.LogException(ex);
            return null;
        }
    }

    public async Task AddTripValidationAsync(TripValidationDTO tripValidationItem)
    {
        TripValidation tripValidation = mapper.Map<TripValidation>(tripValidationItem);
        await tripValidationRepository.AddAsync(tripValidation);
    }

    public bool HasTripChanged(TripDTO existingTrip, TripDTO updatableTrip)
    {
        // A null existing trip counts as changed, so a new trip is always written by
        // UpsertTripAsync.
        if (existingTrip is null)
            return true;

        if (existingTrip.StartLocation != updatableTrip.StartLocation ||
            existingTrip.FinishLocation != updatableTrip.FinishLocation ||
            existingTrip.StartOdometer != updatableTrip.StartOdometer ||
            existingTrip.EndOdometer != updatableTrip.EndOdometer ||
            existingTrip.StartTripTime != updatableTrip.StartTripTime ||
            existingTrip.EndTripTime != updatableTrip.EndTripTime ||
            existingTrip.SupervisorItemGuid != updatableTrip.SupervisorItemGuid ||
            existingTrip.VehicleItemGuid != updatableTrip.VehicleItemGuid ||
            existingTrip.Completed != updatableTrip.Completed)
            return true;

        // Dark minutes count as a change only when the stored value is zero or more. For example,
        // stored -5 and new 30 is not a change by this test, while stored 0 and new 30 is.
        if (existingTrip.TotalDarkMinutes != updatableTrip.TotalDarkMinutes && existingTrip.TotalDarkMinutes >= 0)
            return true;

        return false;
    }

    /// <summary>
    /// Returns the database entity rather than a DTO; ResendEmailAsync and DeleteTripAsync work on
    /// it directly.
    /// </summary>
    public async Task<Core.Database.Models.Trip> GetTripItemAsync(string tripGuid)
    {
        return await tripRepository.GetAsync(t => t.ItemGuid == tripGuid);
    }

    public async Task AddOrUpdateTripAsync(TripDTO trip, int selectedDarkMinutes = 0)
    {
        try
        {
            var userId = await secureStorageService.GetAsync("user_id");

            if (string.IsNullOrEmpty(userId))
                return;

            // A missing guid marks a new trip, and the generated guid is also used for the
            // validation row below.
            if (string.IsNullOrEmpty(trip.ItemGuid))
                trip.ItemGuid = Guid.NewGuid().ToString();

            // These fields are reset on every save, so an edited trip goes back to completed,
            // unvalidated, unsynced and not rejected, and its minute totals are recomputed below.
            trip.DriverItemGuid = userId;
            trip.Completed = true;
            trip.ResendEmail = true;
            trip.SyncDate = DateTime.UtcNow;
            trip.Validated = false;
            trip.HasSyncOccured = false;
            trip.Rejected = false;
            trip.TotalCreditedMinutes = 0;
            trip.TotalDarkMinutes = 0;
            trip.TotalDayMinutes = 0;

            // Value throws if either time is null; the exception is caught below and logged, and
            // the trip is not saved.
            TimeSpan travelDuration = trip.EndTripTime.Value - trip.StartTripTime.Value;
            // Seconds are dropped. For example, 22:15:00 to 00:40:30 the next day is 2 h 25 min 30
            // s, giving 0*1440 + 25 + 2*60 = 145.
            var totalMinutes = travelDuration.Days * 24 * 60 + travelDuration.Minutes + travelDuration.Hours * 60;

            bool nightTravel = selectedDarkMinutes > 0;

            // Dark minutes are capped at the trip length: with 145 in total, a selection of 200
            // becomes 145 with 0 day minutes, while 60 gives 85 day minutes.
            if (nightTravel)
            {
                trip.TotalDarkMinutes = selectedDarkMinutes;

                if (trip.TotalDarkMinutes > totalMinutes)
                    trip.TotalDarkMinutes = totalMinutes;
            }

            trip.TotalDayMinutes = totalMinutes - trip.TotalDarkMinutes;
            trip.NightTravel = nightTravel;

            // A validation row is created only if none exists for this trip guid, so repeated
            // saves do not add more.
            TripValidationDTO tripValidation = await GetTripValidationAsync(trip.ItemGuid);

            if (tripValidation is null)
            {
                await AddTripValidationAsync(new TripValidationDTO
                {
                    DriverItemGuid = trip.DriverItemGuid,
                    TripItemGuid = trip.ItemGuid,
                    ItemGuid = Guid.NewGuid().ToString(),
                    SyncDate = DateTime.UtcNow
                });
            }

            // Reached when the end is before the start. A total of -30 with a positive selection
            // caps dark minutes to -30 and leaves day minutes at 0, and this line then resets dark
            // minutes to 0.
            if (trip.TotalDarkMinutes < 0)
                trip.TotalDarkMinutes = 0;

            // The upsert may skip the write when nothing it compares has changed, but both
            // messages below are still sent.
            await UpsertTripAsync(trip);

            messengerService.Send(new SyncMessage());
            messengerService.Send(new DashboardRefreshMessage());
        }
        catch (Exception ex)
        {
            loggingService.LogException(ex);
        }
    }
}
