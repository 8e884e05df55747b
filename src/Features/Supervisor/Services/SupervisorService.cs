using AutoMapper;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Features.Supervisor.Models;

namespace Logbook.MAUI.Features.Supervisor.Services;

/// <summary>
/// The signed-in driver's supervisors in the local database.
/// </summary>
public class SupervisorService : ISupervisorService
{
    private readonly IDriverDependentRepository<Core.Database.Models.Supervisor> _supervisorRepository;
    private readonly IDriverDependentRepository<Core.Database.Models.Trip> _tripRepository;
    private readonly IMapper _mapper;
    private readonly ISecureStorageService _secureStorageService;
    private readonly IMessengerService _messenger;

    public SupervisorService(IDriverDependentRepository<Core.Database.Models.Supervisor> supervisorRepository,
        IDriverDependentRepository<Core.Database.Models.Trip> tripRepository,
        IMapper mapper,
        ISecureStorageService secureStorageService,
        IMessengerService messenger)
    {
        _supervisorRepository = supervisorRepository;
        _tripRepository = tripRepository;
        _mapper = mapper;
        _secureStorageService = secureStorageService;
        _messenger = messenger;
    }

    /// <summary>
    /// Returns the current driver's supervisors: the favourite first, then the most used, then the
    /// most recently used.
    /// </summary>
    public async Task<List<SupervisorDTO>> GetSupervisorsAsync()
    {
        var userid = await _secureStorageService.GetAsync("user_id");

        // The LEFT JOIN keeps supervisors that have no trips; they count 0 trips.
        const string sql = "SELECT S.* FROM Supervisor S LEFT JOIN Trip T ON S.ItemGuid = T.SupervisorItemGuid WHERE S.DriverItemGuid = ? GROUP BY S.ItemGuid ORDER BY S.IsFavourite DESC, Count(T.ItemGuid) DESC, Max(T.TravelDate) DESC";

        var supervisors = await _supervisorRepository.FindAsync(sql, userid);
        return _mapper.Map<List<SupervisorDTO>>(supervisors);
    }

    /// <summary>
    /// Removes the local row, tells the lists and requests a sync so the server drops it too.
    /// </summary>
    public async Task DeleteSupervisorAsync(SupervisorDTO supervisor)
    {
        var localSupervisor = await _supervisorRepository.GetAsync(s => s.ItemGuid == supervisor.ItemGuid);

        // A supervisor already missing locally is skipped, but the refresh is still sent so the
        // views drop it.
        if (localSupervisor != null)
            await _supervisorRepository.DeleteAsync(localSupervisor);

        _messenger.Send(new SupervisorRefreshMessage(supervisor, SupervisorCommandType.Delete));
        _messenger.Send(new SyncMessage());
    }

    /// <summary>
    /// A supervisor may be deleted only when no trip references its ItemGuid; null never can.
    /// </summary>
    public async Task<bool> CanDeleteSupervisor(SupervisorDTO supervisor)
    {
        if (supervisor == null)
            return false;

        var relatedTrip = await _tripRepository.GetAsync(t => t.SupervisorItemGuid == supervisor.ItemGuid);
        return relatedTrip == null;
    }

    /// <summary>
    /// Keeps at most one favourite per driver. The previous favourite is cleared and both rows
    /// are marked unsynced, then a sync is requested.
    /// </summary>
    public async Task UpdateSupervisorFavourite(SupervisorDTO supervisorDTO)
    {
        var userid = await _secureStorageService.GetAsync("user_id");

        var favourite = await _supervisorRepository
            .GetAsync(s => s.IsFavourite == true && s.DriverItemGuid == userid);

        if (favourite is not null && favourite.ItemGuid != supervisorDTO.ItemGuid)
        {
            favourite.IsFavourite = false;
            favourite.HasSyncOccured = false;
            favourite.SyncDate = DateTime.UtcNow;
            await _supervisorRepository.UpsertAsync(favourite);
        }

        var localSupervisor = await _supervisorRepository.GetAsync(s => s.ItemGuid == supervisorDTO.ItemGuid);

        if (localSupervisor != null)
        {
            // Takes IsFavourite from the DTO, so this also unsets the favourite.
            localSupervisor.IsFavourite = supervisorDTO.IsFavourite;
            localSupervisor.HasSyncOccured = false;
            localSupervisor.SyncDate = DateTime.UtcNow;
            await _supervisorRepository.UpsertAsync(localSupervisor);
        }

        _messenger.Send(new SyncMessage());
    }

    /// <summary>
    /// Replaces a missing driving school name or licence state with an empty string on the
    /// current driver's supervisors; values already set are kept.
    /// </summary>
    public async Task SetDrivingSchoolNameAndLicenceStateEmptyString()
    {
        var userid = await _secureStorageService.GetAsync("user_id");

        await _supervisorRepository.QueryAsync(
            "UPDATE Supervisor SET DrivingSchoolName = IFNULL(DrivingSchoolName, ''), LicenceState = IFNULL(LicenceState, '') WHERE DriverItemGuid = ?",
            userid);
    }
}
