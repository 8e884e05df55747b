/*
 * Declares supervisor list operations: loading all supervisors, deleting one, and a bool
 * CanDeleteSupervisor check a caller can run before deleting. It also covers favourite updates.
 */
using Logbook.MAUI.Features.Supervisor.Models;
namespace Logbook.MAUI.Features.Supervisor.Services;

public interface ISupervisorService
{
    Task<List<SupervisorDTO>> GetSupervisorsAsync();
    Task DeleteSupervisorAsync(SupervisorDTO supervisor);
    Task<bool> CanDeleteSupervisor(SupervisorDTO supervisor);
    Task UpdateSupervisorFavourite(SupervisorDTO supervisorDTO);
    Task SetDrivingSchoolNameAndLicenceStateEmptyString();
}
