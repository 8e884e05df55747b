/*
 * Declares a multi-step supervisor flow. It covers the step movement methods, a CurrentTabChanged
 * event that carries an int, and getting and setting the current SupervisorDTO. It also covers
 * local database lookup by a guid string and upsert.
 */
using Logbook.MAUI.Features.Supervisor.Models;

namespace Logbook.MAUI.Features.Supervisor.Services;

public interface IAddSupervisorService
{
    event EventHandler<int> CurrentTabChanged;
    void MoveNext(int expectedFromStep);
    void MoveToStep(int step);
    void MovePrevious();
    void Reset();
    void SetCurrentSupervisor(SupervisorDTO newOrUpdatedSupervisor);
    SupervisorDTO GetCurrentSupervisor();
    Task<SupervisorDTO> GetSupervisorFromLocalDbAsync(string supervisorGuid);
    Task UpsertSupervisorToLocalDbAsync(SupervisorDTO newSupervisorDto);
}
