/*
 * Carries a manual change to a driver's required total and dark minutes, with comments, a reason,
 * and sync status and date.
 */
namespace Logbook.MAUI.Features.Dashboard.Models;

public class ManualAdjustmentDTO
{
    public int Id { get; set; }

    public string? ItemGuid { get; set; }

    public string? DriverItemGuid { get; set; }

    public int RequiredTotalMinutes { get; set; }

    public int RequiredDarkMinutes { get; set; }

    public string? Comments { get; set; }

    public string? Reason { get; set; }

    public bool HasSyncOccured { get; set; }

    public DateTime SyncDate { get; set; }
}
