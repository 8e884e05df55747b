using System.Net;
using Logbook.MAUI.Core.Api;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Device;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
#if ANDROID
using Logbook.MAUI.Droid.Background;
#endif
using Logbook.MAUI.Features.Login.Models;

namespace Logbook.MAUI.Features.Login.Services;

/// <summary>
/// Signs the driver in through the API and signs out by clearing credentials, preferences,
/// background polling and every local table.
/// </summary>
public class AuthService : IAuthService
{
    private readonly ILogbookApi logbookApi;
    private readonly ISecureStorageService secureStorageService;
    private readonly IPreferenceService preferenceService;
    private readonly IDeviceService deviceService;
    private readonly IMessengerService messengerService;
    private readonly IRepository<LogbookLock> logbookLockRepository;
    private readonly IRepository<ManualAdjustment> manualAdjustmentRepository;
    private readonly IRepository<Core.Database.Models.Profile> profileRepository;
    private readonly IDriverDependentRepository<TripValidation> tripValidationRepository;
    private readonly IDriverDependentRepository<Core.Database.Models.Supervisor> supervisorRepository;
    private readonly IDriverDependentRepository<Core.Database.Models.Vehicle> vehicleRepository;
    private readonly IDriverDependentRepository<Core.Database.Models.Trip> tripRepository;

    public AuthService(ILogbookApi logbookApi, ISecureStorageService secureStorageService,
                       IPreferenceService preferenceService, IDeviceService deviceService, IMessengerService messengerService,
                       IRepository<LogbookLock> logbookLockRepository,
                       IRepository<ManualAdjustment> manualAdjustmentRepository,
                       IRepository<Core.Database.Models.Profile> profileRepository,
                       IDriverDependentRepository<TripValidation> tripValidationRepository,
                       IDriverDependentRepository<Core.Database.Models.Supervisor> supervisorRepository,
                       IDriverDependentRepository<Core.Database.Models.Vehicle> vehicleRepository,
                       IDriverDependentRepository<Core.Database.Models.Trip> tripRepository)
    {
        this.logbookApi = logbookApi;
        this.secureStorageService = secureStorageService;
        this.preferenceService = preferenceService;
        this.deviceService = deviceService;
        this.messengerService = messengerService;
        this.logbookLockRepository = logbookLockRepository;
        this.manualAdjustmentRepository = manualAdjustmentRepository;
        this.profileRepository = profileRepository;
        this.tripValidationRepository = tripValidationRepository;
        this.supervisorRepository = supervisorRepository;
        this.vehicleRepository = vehicleRepository;
        this.tripRepository = tripRepository;
    }

    public string TermsCondition { get; set; }

    public async Task<LoginApiResult> LoginAsync(LoginRequest request)
    {
        var result = await this.logbookApi.LoginAsync(request);

        // A null response becomes an unsuccessful result with BadRequest status and null content,
        // so callers always get an object back.
        var loginApiResult = new LoginApiResult()
        {
            IsSuccessStatusCode = result?.IsSuccessStatusCode ?? false,
            StatusCode = result?.StatusCode ?? HttpStatusCode.BadRequest,
            Content = result?.Content
        };

        // ServerKey stays null when the X-K header is missing; if the header repeats, only the
        // first value is kept.
        if (result?.Headers?.TryGetValues("X-K", out var values) == true)
        {
            loginApiResult.ServerKey = values.First();
        }

        return loginApiResult;
    }

    public async Task LogoutAsync()
    {
        // These key names must match the ones used when the values were stored, or the entries
        // outlive sign-out.
        this.secureStorageService.Remove("user_id");
        this.secureStorageService.Remove("server_key");

        // Clear preferences too, just to be safe
        this.preferenceService.UserName = string.Empty;
        this.preferenceService.StatusText = string.Empty;
        this.preferenceService.EmailAddress = string.Empty;
        this.TermsCondition = string.Empty;

        // Ensure background polling is disabled before destructive operations
        await this.deviceService.RunAsBackgroundSafeTaskAsync(() =>
        {
#if ANDROID
            SyncHelper.EnsureBackgroundServicePollingDisabled();
#endif
            return Task.CompletedTask;
        });

        this.messengerService.Send(new SyncMessage());
        this.messengerService.Send(new LogoutMessage());

        // Credentials and preferences are already cleared by this point, so a failing delete
        // leaves the user signed out with some trip data still stored.
        await this.ClearAllDatabaseItemsAsync();
    }

    /// <summary>
    /// Null or empty text keeps the current terms; LogoutAsync is what resets them to empty.
    /// </summary>
    public void SetTermsCondition(string newTermsCondition)
    {
        if (string.IsNullOrEmpty(newTermsCondition))
        {
            return;
        }

        this.TermsCondition = newTermsCondition;
    }

    /// <summary>
    /// Tables are emptied one after another; if one delete throws, the tables after it keep their
    /// rows.
    /// </summary>
    private async Task ClearAllDatabaseItemsAsync()
    {
        // Just in case - delete any records from LogbookLock
        await this.logbookLockRepository.DeleteAllAsync();

        // Just in case - delete any records from ManualAdjustment
        await this.manualAdjustmentRepository.DeleteAllAsync();

        // Delete any profiles
        await this.profileRepository.DeleteAllAsync();

        // Delete any trip validations
        await this.tripValidationRepository.DeleteAllAsync();

        // Delete any supervisors
        await this.supervisorRepository.DeleteAllAsync();

        // Delete any vehicles
        await this.vehicleRepository.DeleteAllAsync();

        // Delete any trips
        await this.tripRepository.DeleteAllAsync();
    }
}
