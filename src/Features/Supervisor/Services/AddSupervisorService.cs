using AutoMapper;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Features.Supervisor.Models;

namespace Logbook.MAUI.Features.Supervisor.Services;

/// <summary>
/// Holds the supervisor being added or edited and the step the form is on: 0 names, 1 licence,
/// 2 contact details.
/// </summary>
public class AddSupervisorService : IAddSupervisorService
{
    private const int LastStep = 2;

    private readonly IDriverDependentRepository<Core.Database.Models.Supervisor> _supervisorRepository;
    private readonly IMapper _mapper;
    private readonly ISecureStorageService _secureStorageService;

    private int _currentStep;
    private SupervisorDTO _currentSupervisor = new();

    public AddSupervisorService(IDriverDependentRepository<Core.Database.Models.Supervisor> supervisorRepository,
        IMapper mapper,
        ISecureStorageService secureStorageService)
    {
        _supervisorRepository = supervisorRepository;
        _mapper = mapper;
        _secureStorageService = secureStorageService;
    }

    public event EventHandler<int> CurrentTabChanged;

    /// <summary>
    /// Moves on only from the step the caller was shown, so a second tap on the same button does
    /// not skip a step.
    /// </summary>
    public void MoveNext(int expectedFromStep)
    {
        if (_currentStep == expectedFromStep && _currentStep < LastStep)
            MoveToStep(_currentStep + 1);
    }

    public void MoveToStep(int step)
    {
        _currentStep = step;
        CurrentTabChanged?.Invoke(this, step);
    }

    public void MovePrevious()
    {
        if (_currentStep > 0)
            MoveToStep(_currentStep - 1);
    }

    /// <summary>
    /// Starts over on the first step with an empty supervisor.
    /// </summary>
    public void Reset()
    {
        _currentSupervisor = new SupervisorDTO();
        MoveToStep(0);
    }

    public void SetCurrentSupervisor(SupervisorDTO newOrUpdatedSupervisor)
        => _currentSupervisor = newOrUpdatedSupervisor;

    public SupervisorDTO GetCurrentSupervisor() => _currentSupervisor;

    /// <summary>
    /// Null when no local row has this ItemGuid.
    /// </summary>
    public async Task<SupervisorDTO> GetSupervisorFromLocalDbAsync(string supervisorGuid)
    {
        var supervisor = await _supervisorRepository.GetAsync(s => s.ItemGuid == supervisorGuid);
        return _mapper.Map<SupervisorDTO>(supervisor);
    }

    /// <summary>
    /// A supervisor without an ItemGuid is new: it gets one, written back to the DTO, and belongs
    /// to the signed-in driver. Either way the row is marked unsynced so the next sync sends it.
    /// </summary>
    public async Task UpsertSupervisorToLocalDbAsync(SupervisorDTO newSupervisorDto)
    {
        var localSupervisor = string.IsNullOrEmpty(newSupervisorDto.ItemGuid)
            ? null
            : await _supervisorRepository.GetAsync(s => s.ItemGuid == newSupervisorDto.ItemGuid);

        if (localSupervisor == null)
        {
            if (string.IsNullOrEmpty(newSupervisorDto.ItemGuid))
                newSupervisorDto.ItemGuid = Guid.NewGuid().ToString();
            newSupervisorDto.DriverItemGuid = await _secureStorageService.GetAsync("user_id");
            localSupervisor = _mapper.Map<Core.Database.Models.Supervisor>(newSupervisorDto);
        }
        else
        {
            // Only the fields the form edits are overwritten, so the favourite already stored is
            // kept.
            localSupervisor.FirstName = newSupervisorDto.FirstName;
            localSupervisor.LastName = newSupervisorDto.LastName;
            localSupervisor.Alias = newSupervisorDto.Alias;
            localSupervisor.IsDriverTrainer = newSupervisorDto.IsDriverTrainer;
            localSupervisor.LicenceNumber = newSupervisorDto.LicenceNumber;
            localSupervisor.PlaceOfIssue = newSupervisorDto.PlaceOfIssue;
            localSupervisor.EmailAddress = newSupervisorDto.EmailAddress;
            localSupervisor.PhoneNumber = newSupervisorDto.PhoneNumber;
        }

        localSupervisor.HasSyncOccured = false;
        localSupervisor.SyncDate = DateTime.UtcNow;
        await _supervisorRepository.UpsertAsync(localSupervisor);
    }
}
