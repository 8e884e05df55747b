using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Trip.Resources;
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Features.Trip.Services;

/// <summary>
/// Validates a trip entry against the form fields and against the driver's other saved trips in the
/// local SQLite database. Every rule returns a ValidationResult, and the first rule that fails
/// decides the message the user sees.
/// </summary>
[ExcludeFromCodeCoverage]
public class TripValidationService : ITripValidationService
{
    private IAddTripService addTripService;
    private ISecureStorageService secureStorageService;
    private IDriverDependentRepository<Core.Database.Models.Trip> tripRepository;
    private IRepository<TripOdometerSummary> tripOdometerRepository;

    public TripValidationService(IAddTripService addTripService, ISecureStorageService secureStorageService,
        IDriverDependentRepository<Core.Database.Models.Trip> tripRepository, IRepository<TripOdometerSummary> tripOdometerRepository)
    {
        this.addTripService = addTripService;
        this.secureStorageService = secureStorageService;
        this.tripRepository = tripRepository;
        this.tripOdometerRepository = tripOdometerRepository;
    }

    /// <summary>
    /// Rules run in a fixed order: locations, then future times, then odometer order, then time
    /// order, then the database checks, supervisor, vehicle and night-time. The first failure
    /// returns at once, so later rules never run and never override its message.
    /// </summary>
    public async Task<ValidationResult> IsTripValid(TripDTO tripItem, DateTime startDate, DateTime endDate, TimeSpan startTime, 
        TimeSpan endTime, SupervisorDTO selectedSupervisor, VehicleDTO selectedVehicle, bool nightTimeEnabled)
    {
        var currentUserId = await this.secureStorageService.GetAsync("user_id");
        var currentDate = DateTime.Now;
        var startDescription = tripItem.StartLocation;
        var endDescription = tripItem.FinishLocation;
        // Seconds are always zero, so times are compared to the minute. For example, a start date
        // of 3 May with a start time of 14:37:52 becomes 14:37:00 on 3 May.
        var startDateTime = new DateTime(startDate.Year, startDate.Month, startDate.Day, startTime.Hours, startTime.Minutes, 0);
        var endDateTime = new DateTime(endDate.Year, endDate.Month, endDate.Day, endTime.Hours, endTime.Minutes, 0);
        var startOdometer = tripItem.StartOdometer;
        var endOdometer = tripItem.EndOdometer;

        // The combined times are written back into tripItem before any rule runs. The overlap
        // queries below read them from there, and the caller's DTO keeps them even when validation
        // fails.
        tripItem.StartTripTime = startDateTime;
        tripItem.EndTripTime = endDateTime;

        var result = new ValidationResult();

        if (string.IsNullOrEmpty(startDescription))
        {
            result.IsValid = false;
            result.ValidationMessage = TripResources.AddTripStartSuburbError;
            return result;
        }

        if (string.IsNullOrEmpty(endDescription))
        {
            result.IsValid = false;
            result.ValidationMessage = TripResources.AddTripEndSuburbError;
            return result;
        }

        if (startDateTime > currentDate)
        {
            result.IsValid = false;
            result.ValidationMessage = TripResources.AddTripStartTripTimeError;
            return result;
        }

        if (endDateTime > currentDate)
        {
            result.IsValid = false;
            result.ValidationMessage = TripResources.AddTripEndTripTimeError;
            return result;
        }

        // Equal readings are caught before the general order check so they get their own message.
        // The next check then only rejects a start reading that is greater than the end reading.
        if (startOdometer == endOdometer)
        {
            result.IsValid = false;
            result.ValidationMessage = TripResources.AddTripStartEndEqualOdometerError;
            return result;
        }

        if (startOdometer >= endOdometer)
        {
            result.IsValid = false;
            result.ValidationMessage = TripResources.AddTripStartOdometerGreaterThanEndOdometerError;
            return result;
        }

        // Both times carry zero seconds, so the 5-second margin means the start must be at least
        // one minute before the end. 10:00 to 10:00 fails and 10:00 to 10:01 passes.
        if (startDateTime >= endDateTime.AddSeconds(-5))
        {
            result.IsValid = false;
            result.ValidationMessage = TripResources.AddTripStartGreaterThanEndTimeError;
            return result;
        }

        //Check 1: Overlapping with other trips
        result = await this.IsOverlappingWithOtherTrips(tripItem, currentUserId);
        if (!result.IsValid)
        {
            return result;
        }

        //Check 2: Odometer reading overlap with other trips
        result = await this.IsOdometerOverlappingWithOtherTrips(tripItem, currentUserId, selectedVehicle?.ItemGuid);
        if (!result.IsValid)
        {
            return result;
        }

        //Check 3: Vehicle Odometer is greater than or equal to the EndOdometer of the last trip
        result = await this.IsVehicleOdometerGreaterThanLastTrip(tripItem, currentUserId, selectedVehicle?.ItemGuid);
        if (!result.IsValid)
        {
            return result;
        }

        //Check 4: Vehicle Odometer is less than trips that start after this trip
        result = await this.IsVehicleOdometerLessThanFutureTrips(tripItem, currentUserId, selectedVehicle?.ItemGuid);
        if (!result.IsValid)
        {
            return result;
        }

        // Same time window as the check above, but against the smallest StartOdometer of later
        // trips rather than their largest EndOdometer.
        result = await this.IsVehicleOdometerLessThanFutureTripStarts(tripItem, currentUserId, selectedVehicle?.ItemGuid);
        if (!result.IsValid)
        {
            return result;
        }

        //Check 4: Odometer is different than any other ones
        result = await this.IsOdometerTheSameAsOtherTrips(tripItem, currentUserId, selectedVehicle?.ItemGuid);
        if (!result.IsValid)
        {
            return result;
        }

        result = await this.IsAnyOverlappingTrips(tripItem, currentUserId, selectedVehicle?.ItemGuid);
        if (!result.IsValid)
        {
            return result;
        }

        //Check 5: Valid Supervisor
        result = await this.IsValidSupervisor(selectedSupervisor?.ItemGuid);
        if (!result.IsValid)
        {
            return result;
        }

        //Check 6: Valid Vehicle
        result = await this.IsValidVehicle(selectedVehicle?.ItemGuid);
        if (!result.IsValid)
        {
            return result;
        }

        //Check 7: Night Time Vehicle Enabled
        if (nightTimeEnabled)
        {
            // Any whole minute of dark driving satisfies the rule. When the flag is off, the
            // result from the vehicle check is returned unchanged.
            var hasNoDarkTime = tripItem.TotalDarkMinutes < 1;
            result.IsValid = !hasNoDarkTime;

            if (result.IsValid)
            {
                return result;
            }

            result.ValidationMessage = TripResources.AddTripNightTimeTravelErrorMessage;
            return result;
        }

        return result;
    }

    /// <summary>
    /// The start reading must be at least the highest EndOdometer of this driver's trips in the
    /// chosen vehicle, taken over all trips whatever their time.
    /// </summary>
    public async Task<bool> IsStartOdometerValid(int startOdometer, string selectedVehicleId)
    {
        var currentUserId = await this.secureStorageService.GetAsync("user_id");
        var endOdometer = await this.tripRepository
            .ScalarAsync<int>($"SELECT Max(EndOdometer) FROM {nameof(Core.Database.Models.Trip)} " +
            "WHERE VehicleItemGuid = ? AND DriverItemGuid = ?", selectedVehicleId, currentUserId);

        if (startOdometer < endOdometer)
        {
            return false;
        }

        return true;
    }

    private async Task<ValidationResult> IsOverlappingWithOtherTrips(TripDTO tripItem, string currentUserId)
    {
        int overlappingTripsCount;
        // A trip with no ItemGuid is new. A trip with one is being edited, so the second branch
        // leaves out its own saved row.
        if (string.IsNullOrEmpty(tripItem.ItemGuid))
        {
            // Interval test with strict comparisons: a trip ending exactly when this one starts,
            // or starting exactly when this one ends, is not counted. For example, 9:00–10:00 and
            // 10:00–11:00 do not clash.
            overlappingTripsCount = await this.tripRepository.ScalarAsync<int>(
                $"SELECT Count(*) FROM {nameof(Core.Database.Models.Trip)} " +
                $"WHERE ? > StartTripTime AND EndTripTime > ? AND DriverItemGuid = ?",
                tripItem.EndTripTime.Value, tripItem.StartTripTime.Value, currentUserId);
        }
        else
        {
            overlappingTripsCount = await this.tripRepository.ScalarAsync<int>(
                $"SELECT Count(*) FROM {nameof(Core.Database.Models.Trip)} " +
                $"WHERE ? > StartTripTime AND EndTripTime > ? AND DriverItemGuid = ? AND ItemGuid != ?",
                tripItem.EndTripTime.Value, tripItem.StartTripTime.Value, currentUserId, tripItem.ItemGuid);
        }

        var result = new ValidationResult();

        if (overlappingTripsCount == 0)
        {
            result.IsValid = true;
        }
        else
        {
            result.ValidationMessage = TripResources.AddTripTripOverlappedError;
            result.IsValid = false;
        }

        return result;
    }

    private async Task<ValidationResult> IsOdometerOverlappingWithOtherTrips(TripDTO tripItem, string currentUserId, string selectedVehicleId)
    {
        int overlappingTripsCount;
        if (string.IsNullOrEmpty(tripItem.ItemGuid))
        {
            // This counts saved trips whose reading range fully contains this trip's range. For
            // example, a saved trip of 100–200 matches a new trip of 120–150.
            overlappingTripsCount = await this.tripRepository.ScalarAsync<int>(
                $"SELECT Count(*) FROM {nameof(Core.Database.Models.Trip)} " +
                $"WHERE ? >= StartOdometer AND EndOdometer >= ? AND DriverItemGuid = ? AND VehicleItemGuid = ?",
                tripItem.StartOdometer, tripItem.EndOdometer, currentUserId, selectedVehicleId);
        }
        else
        {
            // When editing, the comparisons are strict, so a saved trip that shares an endpoint
            // reading with the edited one does not match here.
            overlappingTripsCount = await this.tripRepository.ScalarAsync<int>(
                $"SELECT Count(*) FROM {nameof(Core.Database.Models.Trip)} " +
                $"WHERE ? > StartOdometer AND EndOdometer > ? AND DriverItemGuid = ? AND ItemGuid != ? AND VehicleItemGuid = ?",
                tripItem.StartOdometer, tripItem.EndOdometer, currentUserId, tripItem.ItemGuid, selectedVehicleId);
        }

        var result = new ValidationResult();

        if (overlappingTripsCount == 0)
        {
            result.IsValid = true;
        }
        else
        {
            result.ValidationMessage = TripResources.AddTripOdometerOverlappedError;
            result.IsValid = false;
        }

        return result;
    }

    /// <summary>
    /// Only trips that ended before this one starts are considered, in the same vehicle and for the
    /// same driver. This trip's EndOdometer must be at least their highest EndOdometer.
    /// </summary>
    private async Task<ValidationResult> IsVehicleOdometerGreaterThanLastTrip(TripDTO tripItem, string currentUserId, string selectedVehicleId)
    {
        var ignoreTripId = string.Empty;
        // When editing, the trip's own row is left out so its old readings cannot conflict with
        // its new ones.
        if (!string.IsNullOrEmpty(tripItem.ItemGuid))
        {
            ignoreTripId = tripItem.ItemGuid;
        }

        var maxOdometer = await this.tripRepository.ScalarAsync<int>(
            $"SELECT Max(EndOdometer) FROM {nameof(Core.Database.Models.Trip)} " +
            $"WHERE VehicleItemGuid = ? AND DriverItemGuid = ? AND ItemGuid != ? AND EndTripTime < ?",
            selectedVehicleId, currentUserId, ignoreTripId, tripItem.StartTripTime);

        var result = new ValidationResult();

        if (tripItem.EndOdometer >= maxOdometer)
        {
            result.IsValid = true;
        }
        else
        {
            result.ValidationMessage = TripResources.AddTripOdometerInconsistentError;
            result.IsValid = false;
        }

        return result;
    }

    private async Task<ValidationResult> IsVehicleOdometerLessThanFutureTrips(TripDTO tripItem, string currentUserId, string selectedVehicleId)
    {
        var ignoreTripId = string.Empty;
        if (!string.IsNullOrEmpty(tripItem.ItemGuid))
        {
            ignoreTripId = tripItem.ItemGuid;
        }

        // This considers trips that start at or after this trip ends. A stored value of 0 or none
        // is ignored through the "> 0" test.
        var odometerSummaries = await this.tripOdometerRepository.QueryAsync(
            $"SELECT Max(EndOdometer) as MaxOdometer FROM {nameof(Core.Database.Models.Trip)} " +
            $"WHERE VehicleItemGuid = ? AND DriverItemGuid = ? AND ItemGuid != ? AND StartTripTime >= ?",
            selectedVehicleId, currentUserId, ignoreTripId, tripItem.EndTripTime);

        var result = new ValidationResult();

        if (odometerSummaries is not null)
        {
            var tripOdometerSummary = odometerSummaries.FirstOrDefault();

            // If MaxOdometer is null, both lifted comparisons are false and the trip passes. It
            // fails only when its start reading reaches the later trips' positive maximum.
            if (tripItem.StartOdometer >= tripOdometerSummary?.MaxOdometer && tripOdometerSummary?.MaxOdometer > 0)
            {
                result.IsValid = false;
            }
            else
            {
                result.IsValid = true;
            }
        }
        else
        {
            result.IsValid = true;
        }

        if (!result.IsValid)
        {
            result.ValidationMessage = TripResources.AddTripOdometerGreaterThanFutureError;
        }

        return result;
    }

    private async Task<ValidationResult> IsVehicleOdometerLessThanFutureTripStarts(TripDTO tripItem, string currentUserId, string selectedVehicleId)
    {
        var ignoreTripId = string.Empty;
        if (!string.IsNullOrEmpty(tripItem.ItemGuid))
        {
            ignoreTripId = tripItem.ItemGuid;
        }

        var odometerSummaries = await this.tripOdometerRepository.QueryAsync(
            $"SELECT Min(StartOdometer) as MaxOdometer FROM {nameof(Core.Database.Models.Trip)} " +
            $"WHERE VehicleItemGuid = ? AND DriverItemGuid = ? AND ItemGuid != ? AND StartTripTime >= ?",
            selectedVehicleId, currentUserId, ignoreTripId, tripItem.EndTripTime);

        var result = new ValidationResult();

        // An empty result list counts as valid here, in addition to a null list.
        if (odometerSummaries?.Count > 0)
        {
            var tripOdometerSummary = odometerSummaries.FirstOrDefault();

            if (tripItem.StartOdometer >= tripOdometerSummary?.MaxOdometer && tripOdometerSummary?.MaxOdometer > 0)
            {
                result.IsValid = false;
            }
            else
            {
                result.IsValid = true;
            }
        }
        else
        {
            result.IsValid = true;
        }

        if (!result.IsValid)
        {
            result.ValidationMessage = TripResources.AddTripOdometerGreaterThanFutureError;
        }

        return result;
    }

    private async Task<ValidationResult> IsOdometerTheSameAsOtherTrips(TripDTO tripItem, string currentUserId, string selectedVehicleId)
    {
        int overlappingTripsCount;
        if (string.IsNullOrEmpty(tripItem.ItemGuid))
        {
            // For new trips, this rejects an exact duplicate of both readings in the same vehicle.
            overlappingTripsCount = await this.tripRepository.ScalarAsync<int>(
                $"SELECT Count(*) FROM {nameof(Core.Database.Models.Trip)} " +
                $"WHERE StartOdometer = ? AND EndOdometer = ? AND DriverItemGuid = ? AND VehicleItemGuid = ?",
                tripItem.StartOdometer, tripItem.EndOdometer, currentUserId, selectedVehicleId);
        }
        else
        {
            // When editing, a saved trip with the same start reading and a higher end reading
            // matches.
            overlappingTripsCount = await this.tripRepository.ScalarAsync<int>(
                $"SELECT Count(*) FROM {nameof(Core.Database.Models.Trip)} " +
                $"WHERE StartOdometer = ? AND EndOdometer > ? AND DriverItemGuid = ? AND ItemGuid != ? AND VehicleItemGuid = ?",
                tripItem.StartOdometer, tripItem.EndOdometer, currentUserId, tripItem.ItemGuid, selectedVehicleId);
        }

        var result = new ValidationResult();

        if (overlappingTripsCount == 0)
        {
            result.IsValid = true;
        }
        else
        {
            result.IsValid = false;
            result.ValidationMessage = TripResources.AddTripOdometerEqualToOtherTripError;
        }

        return result;
    }

    private async Task<ValidationResult> IsAnyOverlappingTrips(TripDTO tripItem, string currentUserId, string selectedVehicleId)
    {
        var ignoreTripId = string.Empty;
        if (!string.IsNullOrEmpty(tripItem.ItemGuid))
        {
            ignoreTripId = tripItem.ItemGuid;
        }

        // Standard open-interval overlap on odometer ranges in the same vehicle. Ranges that only
        // touch are allowed: 100–150 and 150–200 pass, while 100–160 and 150–200 fail.
        var count = await this.tripRepository.ScalarAsync<int>(
            $"SELECT Count(*) FROM {nameof(Core.Database.Models.Trip)} " +
            $"WHERE VehicleItemGuid = ? AND DriverItemGuid = ? AND ItemGuid != ? AND " +
            "? < EndOdometer AND ? > StartOdometer",
            selectedVehicleId, currentUserId, ignoreTripId, tripItem.StartOdometer, tripItem.EndOdometer);

        var result = new ValidationResult();

        if (count > 0)
        {
            result.IsValid = false;
            result.ValidationMessage = TripResources.AddTripOdometerOverlappedError;
        }
        else
        {
            result.IsValid = true;
        }

        return result;
    }

    private async Task<ValidationResult> IsValidSupervisor(string selectedSupervisorId)
    {
        // A null supervisor list, or a null selected id that matches no ItemGuid, gives "not
        // found" and the supervisor error.
        var supervisors = await this.addTripService.GetAllSupervisors();

        var exists = supervisors?.Exists(x => x.ItemGuid == selectedSupervisorId) ?? false;

        var result = new ValidationResult();

        if (!exists)
        {
            result.IsValid = false;
            result.ValidationMessage = TripResources.AddTripSelectSupervisorErrorMessage;
        }
        else
        {
            result.IsValid = true;
        }

        return result;
    }

    private async Task<ValidationResult> IsValidVehicle(string selectedVehicleId)
    {
        // The selected vehicle must be one of the vehicles returned by addTripService. A null id
        // from an unselected vehicle fails unless a vehicle has a null ItemGuid.
        var vehicles = await this.addTripService.GetAllVehicles();

        var exists = vehicles?.Exists(x => x.ItemGuid == selectedVehicleId) ?? false;
        var result = new ValidationResult();

        if (!exists)
        {
            result.IsValid = false;
            result.ValidationMessage = TripResources.AddTripSelectVehicleErrorMessage;
        }
        else
        {
            result.IsValid = true;
        }

        return result;
    }
}
