/*
 * Synchronises local data with the server: it checks whether a sync is needed, runs a sync (which
 * can be forced) or a full resync, builds the next change set, applies the server's response text,
 * and recalculates a user's hours.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Logbook.MAUI.Core.Synchronisation.Models;
using System.Threading.Tasks;

namespace Logbook.MAUI.Core.Synchronisation.Services;

public interface ISyncService
{
    bool SyncInProgress { get; }
    bool IsSyncRequired();
    Task<bool> ReSyncAsync();
    Task<bool> PerformSyncAsync(bool force = false);
    Task CompleteSyncAsync(string responseText);
    Task<ChangeSetResult> GetNextChangeSetAsync();
    Task RecalculateAllDriverTrainerHoursAsync(string currentUserId);
}
