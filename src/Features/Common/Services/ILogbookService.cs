/*
 * Checks logbook state (locked, ready to submit, target hours met but night hours missing),
 * decides whether the submit-ready popup should show, and submits the logbook.
 */
using Logbook.MAUI.Features.Dashboard.Models;
using System.Threading.Tasks;

namespace Logbook.MAUI.Features.Common.Services;

public interface ILogbookService
{
    Task<bool> IsLogbookLocked();

    Task<bool> IsLogbookReadyForSubmission();

    Task<bool> IsTargetHoursMetButMissingNight();

    bool IsSubmitReadyPopUpViewReadyToShow();

    Task<SubmissionMessage> SubmitLogbook();
}
