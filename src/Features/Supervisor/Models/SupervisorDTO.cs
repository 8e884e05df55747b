namespace Logbook.MAUI.Features.Supervisor.Models;

public class SupervisorDTO
{
    public int Id { get; set; }

    public string FirstName { get; set; }

    public string LastName { get; set; }

    /// <summary>
    /// Name shown for the supervisor in lists and on trips.
    /// </summary>
    public string Alias { get; set; }

    public string LicenceNumber { get; set; }

    public string LicenceState { get; set; }

    public string EmailAddress { get; set; }

    public string PhoneNumber { get; set; }

    public bool IsDriverTrainer { get; set; }

    public string DrivingSchoolName { get; set; }

    public string PlaceOfIssue { get; set; }

    /// <summary>
    /// Key used to match supervisors across messages and list items.
    /// </summary>
    public string ItemGuid { get; set; }

    public string DriverItemGuid { get; set; }

    public bool IsFavourite { get; set; }

    public bool HasSyncOccured { get; set; }

    public DateTime SyncDate { get; set; }
}
