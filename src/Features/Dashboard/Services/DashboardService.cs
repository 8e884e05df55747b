/*
 * Builds the signed-in driver's dashboard data from the local database, plus app messages fetched
 * from the API. Each public method reads the driver id from secure storage under "user_id", and
 * every trip, supervisor, vehicle and adjustment query filters on it. The driver's manual
 * adjustment record, when one exists, supplies the required-minute targets and the adjustment
 * reason. ViewAppMessage stores a local view record for a message, and GetAppMessages leaves out
 * any message that has one, so calling the first hides the message from later calls of the second.
 */
using AutoMapper;
using Logbook.MAUI.Core.Api;
using Logbook.MAUI.Core.Constants;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Device;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Logging;
using Logbook.MAUI.Features.Dashboard.Models;
using Logbook.MAUI.Features.Trip.Models;

namespace Logbook.MAUI.Features.Dashboard.Services;

public class DashboardService : IDashboardService
{
    private readonly ILogbookApi _logbookApi;
    private readonly IDeviceInfoService _deviceInfoService;
    private readonly ISecureStorageService _secureStorageService;
    private readonly IRepository<AppMessageView> _appMessageRepository;
    private readonly IDriverDependentRepository<Core.Database.Models.Trip> _tripRepository;
    private readonly IRepository<ManualAdjustment> _manualAdjustmentRepository;
    private readonly ILoggingService _loggingService;
    private readonly IMapper _mapper;

    public DashboardService(ILogbookApi logbookApi, IDeviceInfoService deviceInfoService,
        ISecureStorageService secureStorageService, IRepository<AppMessageView> appMessageRepository,
        IDriverDependentRepository<Core.Database.Models.Trip> tripRepository,
        IRepository<ManualAdjustment> manualAdjustmentRepository,
        ILoggingService loggingService, IMapper mapper)
    {
        _logbookApi = logbookApi;
        _deviceInfoService = deviceInfoService;
        _secureStorageService = secureStorageService;
        _appMessageRepository = appMessageRepository;
        _tripRepository = tripRepository;
        _manualAdjustmentRepository = manualAdjustmentRepository;
        _loggingService = loggingService;
        _mapper = mapper;
    }

    public async Task<HoursSummary> GetHoursSummary()
    {
        // check this first
        var userId = await _secureStorageService.GetAsync("user_id");
        // With no stored driver id the method returns null before running any query, the same
        // result callers get when an exception is caught below.
        if (string.IsNullOrEmpty(userId))
        {
            return null;
        }

        try
        {
            var summary = new HoursSummary();


            // two types of trip, validated, and unvalidated
            // we process validated trips only, since unvalidated trip has no credits to just add
            var totalValidatedSupervisorMinsSql =
                "SELECT ifnull(Sum(TotalCreditedMinutes),0) as Mins FROM Trip WHERE Validated = 1 " +
                "AND DriverItemGuid = ?";

            // Only trips with Validated = 1 count, and ifnull makes the sum 0 instead of NULL when
            // the driver has no such trips.
            var creditedMins =
                await _tripRepository.ScalarAsync(totalValidatedSupervisorMinsSql, userId);


            var totalNormalMinsSql =
                "SELECT ifnull(Sum(TotalDayMinutes),0)  as Mins FROM Trip WHERE Validated = 1 " +
                "AND DriverItemGuid = ?";

            var normalMins = await _tripRepository.ScalarAsync(totalNormalMinsSql, userId);

            var totalNightMinsSql =
                "SELECT ifnull(Sum(TotalDarkMinutes),0) as Mins FROM Trip WHERE Validated = 1 " +
                "AND NightTravel = 1 AND DriverItemGuid = ?";

            // Unlike the day sum, dark minutes are only summed for trips flagged NightTravel = 1.
            var totalNightMins = await _tripRepository.ScalarAsync(totalNightMinsSql, userId);


            // Credited minutes count three times over. Example: credited 20, day 100, night 30
            // gives 20*3 + 100 + 30 = 190 minutes.
            var totalMins = creditedMins * 3 + normalMins + totalNightMins;

            // For the non-negative sums here, flooring the float division gives whole hours: 190 /
            // 60 = 3.16 becomes 3.
            var hours = Math.Floor((float)totalMins / 60);

            summary.TotalCreditedMinutes = creditedMins;
            summary.TotalHours = (int)hours;
            // Only the remainder is kept, so 190 gives TotalRemainingMins = 10 alongside
            // TotalHours = 3.
            Math.DivRem(totalMins, 60, out var mins);
            summary.TotalRemainingMins = mins;

            summary.NightHours = (int)Math.Floor((float)totalNightMins / 60);
            Math.DivRem(totalNightMins, 60, out var nightMins);
            summary.NightRemainingMins = nightMins;

            // update Day mins
            var dayNormalMinsSql =
                "SELECT ifnull(Sum(TotalDayMinutes),0) as Mins FROM Trip WHERE Validated = 1  " +
                "AND DriverItemGuid = ?";
            // This query gives the same sum as normalMins. The tripled credit is then added, so
            // DayMins, DayHours and DayRemainingMins include credited time while NightMins does
            // not.
            var totalDayMins = await _tripRepository.ScalarAsync(dayNormalMinsSql, userId);
            totalDayMins += creditedMins * 3;
            summary.DayMins = totalDayMins;
            summary.NightMins = totalNightMins;
            summary.DayHours = (int)Math.Floor((float)totalDayMins / 60);
            Math.DivRem(totalDayMins, 60, out var dayMins);
            summary.DayRemainingMins = dayMins;


            // get trips
            var validatedTripsSql =
                "SELECT Count(*) FROM Trip WHERE Validated = 1 AND DriverItemGuid = ?";
            summary.ValidatedTrips = await _tripRepository.ScalarAsync(validatedTripsSql, userId);
            
            var unValidatedTripsSql =
                "SELECT Count(*) FROM Trip WHERE Validated = 0 AND Rejected = 0 AND DriverItemGuid = ?";
            // Pending trips exclude rejected ones, so a trip that is neither validated nor
            // rejected is the only kind counted here.
            summary.UnValidatedTrips = await _tripRepository.ScalarAsync(unValidatedTripsSql, userId);

            // TotalTrips is the validated count only; pending trips are not added in.
            summary.TotalTrips = summary.ValidatedTrips;

            // get supervisor
            var supervisorSql = "SELECT Count(*) FROM Supervisor WHERE DriverItemGuid = ?";
            // The supervisor and vehicle counts go through the trip repository's raw SQL scalar
            // even though they read other tables; only the WHERE clause ties them to the driver.
            summary.TotalSupervisors = await _tripRepository.ScalarAsync(supervisorSql, userId);

            // get vehicles
            var vehicleSql = "SELECT Count(*) FROM Vehicle WHERE DriverItemGuid = ?";
            summary.TotalVehicles = await _tripRepository.ScalarAsync(vehicleSql, userId);


            // Here the adjustment only supplies the reason text. The two helpers below look the
            // same record up again to get the required minutes.
            var manualAdjustment = await _manualAdjustmentRepository.GetAsync(ma => ma.DriverItemGuid == userId);
            if (manualAdjustment != null)
            {
                summary.ChangeHoursReason = manualAdjustment.Reason;
            }


            // get required mins
            var requiredMins = await GetRequiredMins(userId);
            var requiredDarkMins = await GetRequiredDarkMins(userId);


            summary.TotalRequiredMinutes = requiredMins;
            // Integer division truncates: 6000 gives 100 hours, and 6050 would also give 100, with
            // the extra 50 minutes dropped.
            summary.TotalRequiredHours = requiredMins / 60;

            summary.TotalRequiredDarkMinutes = requiredDarkMins;
            summary.TotalRequiredDarkHours = requiredDarkMins / 60;

            return summary;
        }
        catch (Exception e)
        {
            // Any failure in the queries above is logged twice, as an exception and as a named
            // event carrying the message, and then reported to the caller as null.
            _loggingService.LogException(e, new Dictionary<string, string>
            {
                { AppConstants.Logging.MethodName, nameof(GetHoursSummary) }
            });

            _loggingService.LogEvent("DashB_HrSum",
                new Dictionary<string, string>
                {
                    { "source", $"{nameof(GetHoursSummary)} {e.Message}" }
                });
            return null;
        }
    }

    public async Task<ManualAdjustmentDTO> GetManualAdjustedHours()
    {
        var currentUserId = await _secureStorageService.GetAsync("user_id");
        var manualAdjustment = await _manualAdjustmentRepository.GetAsync(mj => mj.DriverItemGuid == currentUserId);
        // Returns null when the driver has no adjustment record; otherwise AutoMapper converts the
        // entity to the DTO.
        return manualAdjustment == null ? null : _mapper.Map<ManualAdjustmentDTO>(manualAdjustment);
    }

    public async Task<List<TripDTO>> GetApprovedDayTrips()
    {
        var currentUserId = await _secureStorageService.GetAsync("user_id");
        // A validated trip qualifies as a day trip if it has either day minutes or credited
        // minutes, matching the day figures in the summary.
        var trips = await _tripRepository.FindAsync(t =>
            t.DriverItemGuid == currentUserId && (t.TotalDayMinutes > 0 || t.TotalCreditedMinutes > 0) &&
            t.Validated);
        // An empty result gives null rather than an empty list, and sorting by start time happens
        // after mapping to DTOs.
        if (trips == null || !trips.Any())
        {
            return null;
        }

        // order by the most recent first
        return _mapper.Map<List<TripDTO>>(trips).OrderByDescending(t => t.StartTripTime).ToList();
    }


    public async Task<List<TripDTO>> GetApprovedNightTrips()
    {
        var currentUserId = await _secureStorageService.GetAsync("user_id");
        // This filter does not check NightTravel, so it can list validated trips whose dark
        // minutes the summary's night total leaves out.
        var trips = await _tripRepository.FindAsync(t =>
            t.DriverItemGuid == currentUserId && t.TotalDarkMinutes > 0 && t.Validated);
        if (trips == null || !trips.Any())
        {
            return null;
        }

        // order by the most recent first
        return _mapper.Map<List<TripDTO>>(trips).OrderByDescending(t => t.StartTripTime).ToList();
    }

    public async Task<List<AppMessage>> GetAppMessages()
    {
        // The lower-cased operating system name is sent with the fixed "logbook" value so the API
        // can pick messages for this platform.
        var requestOs = _deviceInfoService.GetOperatingSystem().ToLower();

        var appMessages = await _logbookApi.GetAppMessages("logbook", requestOs);

        // Null means the API returned nothing; when messages exist but all have been viewed, the
        // method returns an empty list instead.
        if (appMessages == null || !appMessages.Any())
        {
            return null;
        }

        // we need to filter out the already viewed messages
        var activeMessages = new List<AppMessage>();

        foreach (var appMessage in appMessages)
        {
            // check from the repo
            var appMessageView = await _appMessageRepository.GetAsync(a => a.MessageId == appMessage.Id);
            // Each message costs one local lookup, and a message counts as viewed once any view
            // record with its Id exists.
            if (appMessageView == null)
            {
                // not yet viewed
                activeMessages.Add(appMessage);
            }
        }

        return activeMessages;
    }


    public async Task<bool> ViewAppMessage(AppMessage message)
    {
        // A null message gives false; any other message gives true, whether a view record was just
        // written or already existed.
        if (message == null)
        {
            return false;
        }

        var appMessageView = await _appMessageRepository.GetAsync(a => a.MessageId == message.Id);
        // Inserting only when no record exists keeps the UpdateDate of the first view, in local
        // time from DateTime.Now.
        if (appMessageView == null)
        {
            await _appMessageRepository.UpsertAsync(new AppMessageView { MessageId = message.Id, UpdateDate = DateTime.Now });
        }

        return true;
    }


    /// <summary>
    /// When there is no adjustment record this falls back to 6000 minutes. When a record exists,
    /// its stored value is returned as it is, so a stored 0 stays 0.
    /// </summary>
    private async Task<int> GetRequiredMins(string currentUserId)
    {
        // we need to check for manual adjustment
        var manualAdjustment = await _manualAdjustmentRepository.GetAsync(mj => mj.DriverItemGuid == currentUserId);

        // manual adjustment will always override default
        // default to 100 hours
        return manualAdjustment?.RequiredTotalMinutes ?? 6000;
    }

    /// <summary>
    /// This follows the same lookup as GetRequiredMins but reads the dark-minute target, falling
    /// back to 600 minutes.
    /// </summary>
    private async Task<int> GetRequiredDarkMins(string currentUserId)
    {
        // we need to check for manual adjustment
        var manualAdjustment = await _manualAdjustmentRepository.GetAsync(mj => mj.DriverItemGuid == currentUserId);

        // manual adjustment will always override default
        // default to 10 hours
        return manualAdjustment?.RequiredDarkMinutes ?? 600;
    }
}
