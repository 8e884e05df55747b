/*
 * Pushes locally changed rows to the logbook API and applies what comes back to the local SQLite
 * database. GetNextChangeSetAsync finds every non-abstract ISyncable type by reflection, reads its
 * unsynced rows and serialises them into a compressed JSON batch keyed by type name.
 * PerformSyncAsync sends that batch and passes the compressed reply to CompleteSyncAsync, which
 * sets sync flags, applies validations and rejections and recalculates trainer hours. ReSyncAsync
 * sends the same batch to a resync endpoint, and UpdateSyncDbAsync then replaces the driver's
 * local data with the server's copy. Both paths stamp LastSyncDate and send a dashboard refresh
 * message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Logbook.MAUI.Core.Api;
using Logbook.MAUI.Core.Database;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Logging;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Synchronisation.Models;
using SQLite;
using AutoMapper;
using Logbook.MAUI.Features.Trip.Models;
using System.Linq.Expressions;
using Logbook.MAUI.Core.Constants;

namespace Logbook.MAUI.Core.Synchronisation.Services;

public class SyncService : ISyncService
{
    /// <summary>
    /// These dependencies are injected once and shared by every method. The current driver is not
    /// stored in a field; it is read from secure storage under "user_id" at the start of each
    /// public sync entry point.
    /// </summary>
    private ILogbookApi _logbookApi;
    private ILogbookDatabase _logbookDatabase;
    private ISecureStorageService _secureStorageService;
    private IPreferenceService _preferenceService;
    private IRepository<ManualAdjustment> _manualAdjustmentRepository;
    private IRepository<Core.Database.Models.Profile> _profileRepository;
    private IDriverDependentRepository<TripValidation> _tripValidationRepository;
    private IDriverDependentRepository<Supervisor> _supervisorRepository;
    private IDriverDependentRepository<Vehicle> _vehicleRepository;
    private IDriverDependentRepository<Trip> _tripRepository;
    private IMessengerService _messengerService;
    private ILoggingService _loggingService;
    private AutoMapper.IMapper _mapper;

    public SyncService(
        ILogbookApi logbookApi,
        ILogbookDatabase logbookDatabase,
        ISecureStorageService secureStorageService,
        IPreferenceService preferenceService,
        IRepository<ManualAdjustment> manualAdjustmentRepository,
        IRepository<Core.Database.Models.Profile> profileRepository,
        IDriverDependentRepository<TripValidation> tripValidationRepository,
        IDriverDependentRepository<Supervisor> supervisorRepository,
        IDriverDependentRepository<Vehicle> vehicleRepository,
        IDriverDependentRepository<Trip> tripRepository,
        IMessengerService messengerService,
        ILoggingService loggingService,
        AutoMapper.IMapper mapper
    )
    {
        _logbookApi = logbookApi;
        _logbookDatabase = logbookDatabase;
        _secureStorageService = secureStorageService;
        _preferenceService = preferenceService;
        _manualAdjustmentRepository = manualAdjustmentRepository;
        _profileRepository = profileRepository;
        _tripValidationRepository = tripValidationRepository;
        _supervisorRepository = supervisorRepository;
        _vehicleRepository = vehicleRepository;
        _tripRepository = tripRepository;
        _messengerService = messengerService;
        _loggingService = loggingService;
        _mapper = mapper;
    }

    /// <summary>
    /// This class only writes the flag and never reads it. ReSyncAsync and PerformSyncAsync set it
    /// before network work and clear it on each exit path, so it reads false again whether the sync
    /// succeeds, returns early or throws.
    /// </summary>
    public bool SyncInProgress { get; set; }
    /// <summary>
    /// Both sync paths write LastSyncDate with DateTime.Now, so this comparison stays in local
    /// time. For example, a sync stamped at 10:00:00 makes this return false until just after
    /// 10:00:05.
    /// </summary>
    public bool IsSyncRequired()
    {
        var lastSync = _preferenceService.LastSyncDate;

        // True when no sync has happened yet, or the last one is more than five seconds old.
        return lastSync == DateTime.MinValue || lastSync < DateTime.Now.AddSeconds(-5);
    }

    /// <summary>
    /// Returns false without calling the API when no user is stored. Exceptions from the API, JSON
    /// parsing or database writes reach the caller once the finally block has cleared the flag, so
    /// a result of true means the whole resync was applied.
    /// </summary>
    public async Task<bool> ReSyncAsync()
    {

        System.Console.WriteLine($"ReSync {DateTime.UtcNow}");

        var currentUserId = await _secureStorageService.GetAsync("user_id");

        if (string.IsNullOrEmpty(currentUserId))
        {
            return false;
        }

        SyncInProgress = true;

        try
        {
            // If building the batch failed, the result is null and the request goes out with a
            // null ChangeSet, so the server's reply is still applied.
            var result = await GetNextChangeSetAsync();
            var response = await _logbookApi.ReSyncAsync(new ResyncRequest
            {
                Id = currentUserId,
                ChangeSet = result?.Output
            });

            var responseText = await response.Content.ReadAsStringAsync();

            // Unlike the normal sync reply, this body is parsed as plain JSON without
            // decompression. A null result makes UpdateSyncDbAsync do nothing.
            var remoteData = JsonConvert.DeserializeObject<ResyncResponse>(responseText);
            await UpdateSyncDbAsync(remoteData, currentUserId);
        }
        finally
        {
            // A failed resync still ends, so a later sync is not skipped as already running.
            SyncInProgress = false;
        }

        return true;
    }

    /// <summary>
    /// Returns true only when a batch was sent, the API answered 200 OK and the reply was applied.
    /// Every other outcome, including a logged exception, yields false.
    /// </summary>
    public async Task<bool> PerformSyncAsync(bool force = false)
    {
        try
        {
            SyncInProgress = true;

            var currentUserId = await _secureStorageService.GetAsync("user_id");

            if (string.IsNullOrEmpty(currentUserId))
            {
                SyncInProgress = false;
                return false;
            }

            var nextSet = await GetNextChangeSetAsync();

            // When nextSet is null, this comparison is false, so the check falls through and the
            // empty-Output test below rejects it instead. force bypasses only the zero-count case:
            // a batch with no unsynced rows, which still carries every TripValidation row, is sent
            // anyway.
            if (nextSet?.TotalChanges == 0 && !force)
            {
                SyncInProgress = false;
                return false;
            }

            if (string.IsNullOrEmpty(nextSet?.Output))
            {
                SyncInProgress = false;
                return false;
            }

            // Output is compressed JSON. The reply body read below is decompressed later in
            // CompleteSyncAsync.
            var response = await _logbookApi.SyncAsync(nextSet?.Output);

            if (response.StatusCode != HttpStatusCode.OK)
            {
                SyncInProgress = false;
                return false;
            }

            var responseText = await response.Content.ReadAsStringAsync();

            await CompleteSyncAsync(responseText);

            SyncInProgress = false;

            return true;
        }
        catch (Exception e)
        {
            _loggingService.LogException(e, new Dictionary<string, string> { { AppConstants.Logging.MethodName, "PerformSyncAsync" } });
            SyncInProgress = false;
            return false;
        }
    }

    /// <summary>
    /// Expects a compressed reply body. After decompression it must parse as a SyncObjectResponse
    /// whose Response maps a table name, or "ValidatedTrips", to entries keyed by ItemGuid. This
    /// method does not touch SyncInProgress.
    /// </summary>
    public async Task CompleteSyncAsync(string responseText)
    {
        var currentUserId = await _secureStorageService.GetAsync("user_id");

        responseText = responseText.Decompress();

        var response = JsonConvert.DeserializeObject<SyncObjectResponse>(responseText);

        if (string.IsNullOrEmpty(responseText) || string.IsNullOrEmpty(currentUserId) || response == null)
        {
            return;
        }

        // Uses the same reflection lookup as GetNextChangeSetAsync, so every table that can be
        // sent can also be acknowledged. The SQL below relies on each type name matching its table
        // name.
        var syncableItems = Assembly.GetExecutingAssembly().DefinedTypes
                           .Where(x => !x.IsAbstract && x.GetInterfaces().Any(i => i == typeof(ISyncable)))
                           .Select(x => x.AsType());

        var dbConnection = await _logbookDatabase.GetDbConnectionAsync();

        //Loop through the response fixing the sync flags in each table

        foreach (var syncable in syncableItems)
        {
            if (response == null
                || response.Response == null
                || !response.Response.ContainsKey(syncable.Name))
            {
                continue;
            }

            var item = response.Response[syncable.Name];

            foreach (var keyValuePair in item)
            {
                // A trip is acknowledged only while its SyncDate still equals the value the server
                // echoed back. A trip whose SyncDate no longer matches keeps HasSyncOccured = 0
                // and is picked up again by the next GetNextChangeSetAsync. date('now') stores
                // SQLite's current UTC date without a time.
                if (syncable.Name == nameof(Trip))
                {
                    //May need more fine grained control here to update the trip status on a per trip basis, but for now this is fine
                    await dbConnection.ExecuteAsync("UPDATE Trip SET HasSyncOccured = 1, ResendEmail = 0, SyncDate = date('now') WHERE ItemGuid = ? AND SyncDate = ?", keyValuePair.Key, keyValuePair.Value);

                    // The trip is re-read after the UPDATE so the refresh message carries the
                    // stored flags.
                    var trip = await _tripRepository.GetAsync(t => t.ItemGuid == keyValuePair.Key);

                    _messengerService.Send(new TripRefreshMessage(_mapper.Map<TripDTO>(trip), TripCommandType.Update));
                }
                else
                {
                    // Other tables are acknowledged by ItemGuid alone, with no SyncDate check.
                    await dbConnection.ExecuteAsync($"UPDATE {syncable.Name} SET HasSyncOccured = 1, SyncDate = date('now') WHERE ItemGuid = ?", keyValuePair.Key);
                }

            }
        }

        //So if since the last sync we have recieved a validation or rejection against a record we can mark it accordingly here.
        var shouldRecalculate = false;
        // Each key is a trip ItemGuid. The trip is marked validated and synced, its pending
        // TripValidation rows are removed and a refresh message is sent.
        if (response.Response?.ContainsKey("ValidatedTrips") == true)
        {
            var validatedList = response.Response["ValidatedTrips"];

            foreach (var validated in validatedList)
            {
                await dbConnection.ExecuteAsync($"UPDATE {nameof(Trip)} SET Validated = 1, HasSyncOccured = 1 WHERE ItemGuid = ?", validated.Key);

                //Once the trip has been validated it's pointless keeping the details about who and when validated it
                await dbConnection.ExecuteAsync($"DELETE FROM {nameof(TripValidation)} WHERE TripItemGuid = ?", validated.Key);

                var trip = await _tripRepository.GetAsync(t => t.ItemGuid == validated.Key);

                _messengerService.Send(new TripRefreshMessage(_mapper.Map<TripDTO>(trip), TripCommandType.Update));
            }
            // Recalculation runs once, after every validation and rejection is stored. The
            // credited-minute cap reads the sums of other validated, non-rejected trips straight
            // from the database.
            if (validatedList.Keys.Count > 0)
                shouldRecalculate = true;
        }

        // Rejections maps a trip ItemGuid to the supervisor's comment, which is written into
        // SupervisorComment.
        if (response.Rejections != null)
        {
            foreach (var tripId in response.Rejections.Keys)
            {
                await dbConnection.ExecuteAsync($"UPDATE {nameof(Trip)} SET Rejected = 1, SupervisorComment = ? WHERE ItemGuid = ?", response.Rejections[tripId], tripId);
                //Once the trip has been rejected it's pointless keeping the details about who and when validated it
                await dbConnection.ExecuteAsync($"DELETE FROM {nameof(TripValidation)} WHERE TripItemGuid = ?", tripId);

                var trip = await _tripRepository.GetAsync(t => t.ItemGuid == tripId);

                _messengerService.Send(new TripRefreshMessage(_mapper.Map<TripDTO>(trip), TripCommandType.Update));
            }

            if (response.Rejections.Keys.Count > 0)
                shouldRecalculate = true;
        }

        if (shouldRecalculate)
            await RecalculateAllDriverTrainerHoursAsync(currentUserId);

        // The stamp is written only after all updates above have succeeded. An exception leaves
        // the previous LastSyncDate, so IsSyncRequired keeps returning true.
        _preferenceService.LastSyncDate = DateTime.Now;

        _messengerService.Send(new DashboardRefreshMessage());

        return;
    }

    //We may have several thousand records to go through so need to be mindful of getting them in batches and
    //not drowning the memory and also getting the most up to date records (e.g reversing a change since
    //it was seen by the user)
    public async Task<ChangeSetResult?> GetNextChangeSetAsync()
    {
        try
        {
            // totalChanges counts unsynced rows across the tables added so far, leaving out
            // TripValidation. Once it exceeds 50, no further tables are read, but the table that
            // crossed the limit is included whole. For example, 40 unsynced trips followed by 20
            // vehicles gives 60, so the loop stops after vehicles and later tables wait for the
            // next call. Tables are visited in the order reflection lists the types.
            var totalChanges = 0;
            var changeSet = new Dictionary<string, IEnumerable>();

            var syncableItems = Assembly.GetExecutingAssembly().DefinedTypes
                                .Where(x => !x.IsAbstract && x.GetInterfaces().Any(i => i == typeof(ISyncable)))
                                .Select(x => x.AsType());

            // QueryAsync<T>(string, object[]) is looked up once. It is then closed over each
            // syncable type with MakeGenericMethod, because the row type is only known at run
            // time.
            var queryAsync = typeof(SQLiteAsyncConnection).GetMethod("QueryAsync", new Type[] { typeof(string), typeof(object[]) });

            var dbConnection = await _logbookDatabase.GetDbConnectionAsync();

            dynamic? changes = null;

            foreach (var sync in syncableItems)
            {
                // TripValidation rows are sent in full on every call, not only unsynced ones.
                // Their count is kept out of totalChanges, so these rows alone never give
                // PerformSyncAsync a non-zero change count.
                bool sendAllRows = sync.Name.Equals(nameof(TripValidation));
                MethodInfo genericQuery = queryAsync.MakeGenericMethod(sync);
                var query = sendAllRows ? $"SELECT * FROM {sync.Name}" : $"SELECT * FROM {sync.Name} WHERE HasSyncOccured = 0";
                var changeTotal = $"SELECT Count(Id) FROM {sync.Name} WHERE HasSyncOccured = 0";

                // Invoke returns the Task<List<T>> boxed as object, and the switch awaits it for
                // the listed types. A syncable type that is not listed leaves changes null, so
                // that table is skipped entirely.
                var queryResult = genericQuery.Invoke(dbConnection, new object[] { query, new object[] { } });

                switch (queryResult)
                {
                    case Task<List<DeletedItem>> change:
                        changes = await change;
                        break;
                    case Task<List<Supervisor>> change:
                        changes = await change;
                        break;
                    case Task<List<Trip>> change:
                        changes = await change;
                        break;
                    case Task<List<Vehicle>> change:
                        changes = await change;
                        break;
                    case Task<List<TermsAcceptance>> change:
                        changes = await change;
                        break;
                    case Task<List<ManualAdjustment>> change:
                        changes = await change;
                        break;
                    case Task<List<TripValidation>> change:
                        changes = await change;
                        break;
                }

                // An empty list is not null, so a table with no unsynced rows still appears in the
                // batch as an empty JSON array.
                if (changes != null)
                {
                    var count = await dbConnection.ExecuteScalarAsync<int>(changeTotal);

                    //Can't get a count from the query above so need to
                    //do another query to get it
                    if (sync != typeof(TripValidation))
                        totalChanges = totalChanges + count;

                    changeSet.Add(sync.Name, changes);

                    if (totalChanges > 50)
                        break;

                    changes = null;
                }
            }

            // Each dictionary key is the type name, the same key CompleteSyncAsync looks up in the
            // server's reply.
            var json = JsonConvert.SerializeObject(changeSet);

            //Always compress the string
            json = json.Compress();

            return new ChangeSetResult
            {
                TotalChanges = totalChanges,
                Output = json
            };
        }
        catch (Exception e)
        {

            // Any failure turns into a null result. PerformSyncAsync treats that as nothing to
            // send, while ReSyncAsync sends it as a null ChangeSet.
            _loggingService.LogException(e, new Dictionary<string, string> { { AppConstants.Logging.MethodName, "GetNextChangeSetAsync" } });

            return null;
        }
    }

    /// <summary>
    /// The INNER JOIN keeps only this driver's validated trips whose supervisor row exists locally.
    /// Trips are recalculated one at a time, and each upsert is visible to the next because
    /// CalculateDriverTrainerHoursAsync reads the other trips' credited minutes from the database.
    /// The split can therefore depend on the order the query returns rows.
    /// </summary>
    public async Task RecalculateAllDriverTrainerHoursAsync(string currentUserId)
    {
        var toBeRecalculated = await _tripRepository.QueryAsync("SELECT T.* FROM Trip T INNER JOIN Supervisor S ON S.ItemGuid = T.SupervisorItemGuid WHERE T.Validated = 1 AND T.DriverItemGuid = ?", currentUserId);

        if (toBeRecalculated != null)
        {
            foreach (var trainerTrip in toBeRecalculated)
            {
                var trainer = await _supervisorRepository.GetAsync(s => s.ItemGuid == trainerTrip.SupervisorItemGuid);

                await CalculateDriverTrainerHoursAsync(trainerTrip, trainer, currentUserId);
            }
        }
    }

    /// <summary>
    /// Each section present in remoteData replaces the matching local rows, while a null section
    /// leaves that table untouched. Rows taken from the server are marked HasSyncOccured, so they
    /// are not sent back on the next sync.
    /// </summary>
    private async Task UpdateSyncDbAsync(ResyncResponse remoteData, string currentUserId)
    {
        if (remoteData is not null)
        {
            if (remoteData.Profile is not null)
            {
                var profile = await _profileRepository.FindAsync(p => p.ItemGuid == remoteData.Profile.ItemGuid);

                // If no local profile has this ItemGuid, the server copy is inserted. Otherwise,
                // only the listed fields are overwritten on each match, and the stored user name
                // is refreshed.
                if (profile is null || !profile.Any())
                {
                    remoteData.Profile.HasSyncOccured = true;
                    remoteData.Profile.SyncDate = DateTime.UtcNow;
                    remoteData.Profile.LogbookSubmitted = remoteData.LogSubmitted;

                    await _profileRepository.AddAsync(remoteData.Profile);
                }
                else
                {
                    foreach (var updatedProfile in profile)
                    {
                        updatedProfile.FirstName = remoteData.Profile.FirstName;
                        updatedProfile.LastName = remoteData.Profile.LastName;
                        updatedProfile.Email = remoteData.Profile.Email;
                        updatedProfile.Mobile = remoteData.Profile.Mobile;
                        updatedProfile.LicenceNumber = remoteData.Profile.LicenceNumber;
                        updatedProfile.DOB = remoteData.Profile.DOB;
                        updatedProfile.PreferredContactMethod = remoteData.Profile.PreferredContactMethod;
                        updatedProfile.HasSyncOccured = true;
                        updatedProfile.SyncDate = DateTime.UtcNow;
                        updatedProfile.LogbookSubmitted = remoteData.LogSubmitted;

                        await _profileRepository.UpsertAsync(updatedProfile);

                        //Update the username in case of change
                        _preferenceService.UserName = updatedProfile.FirstName + " " + updatedProfile.LastName;
                    }
                }
            }

            if (remoteData.Trips is not null)
            {
                await _tripRepository.DeleteDriverRecordsAsync(currentUserId);

                foreach (var trip in remoteData.Trips)
                {
                    trip.HasSyncOccured = true;
                    trip.SyncDate = DateTime.UtcNow;

                    await _tripRepository.AddAsync(trip);
                }

                await _tripValidationRepository.DeleteDriverRecordsAsync(currentUserId);

                // Pending validations are rebuilt for each completed trip that is neither
                // validated nor rejected. This query has no driver filter. The new rows start
                // unsynced, but GetNextChangeSetAsync sends TripValidation rows whatever that flag
                // holds.
                var needsValidation = await _tripRepository.FindAsync(t => t.Validated == false && t.Rejected == false && t.Completed == true);

                if (needsValidation is not null)
                {
                    foreach (var trip in needsValidation)
                    {
                        await _tripValidationRepository.AddAsync(new TripValidation
                        {
                            TripItemGuid = trip.ItemGuid,
                            DriverItemGuid = trip.DriverItemGuid,
                            ItemGuid = Guid.NewGuid().ToString(),
                            HasSyncOccured = false,
                            SyncDate = DateTime.UtcNow
                        });
                    }
                }
            }

            if (remoteData.Supervisors is not null)
            {
                await _supervisorRepository.DeleteDriverRecordsAsync(currentUserId);

                foreach (var supervisor in remoteData.Supervisors)
                {
                    supervisor.HasSyncOccured = true;
                    supervisor.SyncDate = DateTime.UtcNow;

                    await _supervisorRepository.AddAsync(supervisor);
                }
            }

            // Recalculation has to run after all trips and their supervisors are inserted, because
            // each trip's cap depends on the sum of the other trips.
            if (remoteData.Trips is not null)
                await RecalculateAllDriverTrainerHoursAsync(currentUserId);

            if (remoteData.Vehicles is not null)
            {
                await _vehicleRepository.DeleteDriverRecordsAsync(currentUserId);

                foreach (var vehicle in remoteData.Vehicles)
                {
                    vehicle.HasSyncOccured = true;
                    vehicle.SyncDate = DateTime.UtcNow;

                    await _vehicleRepository.AddAsync(vehicle);
                }
            }

            if (remoteData.Validation is not null)
            {
                // The same driver-scoped delete runs again here, after the trip section. The
                // server's list of trip ItemGuids then becomes this driver's set of pending
                // validations.
                await _tripValidationRepository.DeleteDriverRecordsAsync(currentUserId);

                foreach (var validation in remoteData.Validation)
                {
                    await _tripValidationRepository.AddAsync(new TripValidation
                    {
                        ItemGuid = Guid.NewGuid().ToString(),
                        DriverItemGuid = currentUserId,
                        TripItemGuid = validation,
                        HasSyncOccured = false,
                        SyncDate = DateTime.UtcNow
                    });
                }
            }

            if (remoteData.ManualAdjustment is not null)
            {
                //Remove any old adjustments
                await _manualAdjustmentRepository.QueryAsync("DELETE FROM ManualAdjustment WHERE DriverItemGuid = ?", currentUserId);
                await _manualAdjustmentRepository.AddAsync(remoteData.ManualAdjustment);
            }

            //Save the timestamp of when the sync was last done.
            _preferenceService.LastSyncDate = DateTime.Now;

            // FullSyncCompletedMessage is sent only from this resync path, not from
            // CompleteSyncAsync.
            _messengerService.Send(new DashboardRefreshMessage());
            _messengerService.Send(new FullSyncCompletedMessage());
        }
    }

    /// <summary>
    /// Splits a trip's minutes between day minutes and minutes credited for driving with a driver
    /// trainer, capping the driver's credited total at 600 across validated, non-rejected trips.
    /// The original values are kept so the row is written only when one of them changes.
    /// </summary>
    private async Task CalculateDriverTrainerHoursAsync(Trip trip, Supervisor supervisor, string currentUserId)
    {
        var preCalculateTotalDay = trip.TotalDayMinutes;
        var preCalculateTotalDark = trip.TotalDarkMinutes;
        var preCalculateTotalCredited = trip.TotalCreditedMinutes;

        if (trip.TotalDarkMinutes < 0)
            trip.TotalDarkMinutes = 0;

        trip.TotalCreditedMinutes = 0;

        if (trip.EndTripTime.HasValue && trip.StartTripTime.HasValue)
        {
            var timeDiff = trip.EndTripTime.Value - trip.StartTripTime.Value;
            // The span is counted in whole minutes with seconds dropped, then dark minutes are
            // subtracted. A trip of 1 h 35 min 30 s with 20 dark minutes gives 95 - 20 = 75 day
            // minutes. A trip missing either time keeps its stored TotalDayMinutes.
            trip.TotalDayMinutes = (timeDiff.Days * 24 * 60) + timeDiff.Minutes + (timeDiff.Hours * 60) - trip.TotalDarkMinutes;
        }

        if (supervisor != null && supervisor.IsDriverTrainer)
        {
            // This sums the driver's other validated, non-rejected trips. The current trip is
            // excluded by ItemGuid, so its own previous credit does not count against it.
            var totalDrivenMinutes = await _tripRepository.ScalarAsync("SELECT Sum(TotalCreditedMinutes) as ExtraMins FROM Trip WHERE Rejected = 0 AND Validated=1 AND DriverItemGuid = ? AND ItemGuid != ?", currentUserId, trip.ItemGuid);

            // Once the other trips already reach 600, this trip earns no credit and its day
            // minutes stay as computed above.
            if (totalDrivenMinutes >= 600)
            {
                trip.TotalCreditedMinutes = 0;
            }
            else
            {
                var driveTime = trip.TotalDayMinutes;
                // For example, with 550 minutes credited elsewhere and 75 day minutes on this
                // trip, 625 exceeds 600. extraTime is 50, so the trip is credited 50 and keeps 25
                // day minutes.
                if (driveTime + totalDrivenMinutes > 600)
                {
                    var extraTime = 600 - totalDrivenMinutes;
                    if (driveTime > extraTime)
                    {
                        trip.TotalCreditedMinutes = extraTime;
                    }
                    else
                    {
                        trip.TotalCreditedMinutes = driveTime - extraTime;
                        if (trip.TotalCreditedMinutes < 0)
                            trip.TotalCreditedMinutes = 0;
                    }

                    trip.TotalDayMinutes = trip.TotalDayMinutes - trip.TotalCreditedMinutes;

                    if (trip.TotalDayMinutes < 0)
                        trip.TotalDayMinutes = 0;

                    // In the capped case only, dark minutes are zeroed for trips not flagged
                    // NightTravel.
                    if (!trip.NightTravel)
                        trip.TotalDarkMinutes = 0;

                    if (trip.TotalDarkMinutes < 0)
                        trip.TotalDarkMinutes = 0;
                }
                else
                {
                    // Within the cap, all day minutes move to credited. With 500 already credited,
                    // a 75-minute trip gets 75 credited and 0 day minutes, and its dark minutes
                    // are left unchanged.
                    trip.TotalCreditedMinutes = driveTime;
                    trip.TotalDayMinutes = 0;
                }
            }
        }
        else
        {
            // A missing supervisor row, or a supervisor who is not a driver trainer, earns the
            // trip no credit.
            trip.TotalCreditedMinutes = 0;
        }

        //Only update if the calculate hours have changed
        if (preCalculateTotalCredited != trip.TotalCreditedMinutes || preCalculateTotalDark != trip.TotalDarkMinutes || preCalculateTotalDay != trip.TotalDayMinutes)
            await _tripRepository.UpsertAsync(trip);
    }
}
