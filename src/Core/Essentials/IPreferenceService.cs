/*
 * Exposes the user's stored settings and session state as typed properties that are read and
 * written directly: login and identity details, keys, sync flags and the last sync date, input and
 * reminder choices, onboarding markers and location consent.
 */
using System;

namespace Logbook.MAUI.Core.Essentials;

public interface IPreferenceService
{
    public bool RememberUser { get; set; }

    public string UserName { get; set; }

    public string DriverName { get; set; }

    public string EmailAddress { get; set; }

    public string StatusText { get; set; }

    public string UsedAppBefore { get; set; }

    public bool ResyncRequired { get; set; }

    public DateTime LastSyncDate { get; set; }

    public bool UseOdometerInput { get; set; }

    public int SubmitLogbookReminder { get; set; }

    public bool VisitedDashboardBefore { get; set; }

    public string CurrentUserID { get; set; }

    public string ServerKey { get; set; }

    public string DbAccessCode { get; set; }

    public bool HasUserConsentedToLocation { get; set; }
}
