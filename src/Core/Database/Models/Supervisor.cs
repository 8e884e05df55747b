/*
 * Describes a supervisor linked to a driver through DriverItemGuid, with name, alias, licence and
 * contact details, driver-trainer and driving-school fields, and sync status.
 */
using SQLite;

namespace Logbook.MAUI.Core.Database.Models;

public class Supervisor : ISyncable
{
    [PrimaryKey, AutoIncrement] public int Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Alias { get; set; }
    public string LicenceNumber { get; set; }
    public string LicenceState { get; set; }
    public string EmailAddress { get; set; }
    public string PhoneNumber { get; set; }
    public bool IsDriverTrainer { get; set; }
    public string DrivingSchoolName { get; set; }
    public string PlaceOfIssue { get; set; }
    public string ItemGuid { get; set; }
    public string DriverItemGuid { get; set; }
    
    #region Sync Fields
    public bool HasSyncOccured { get; set; }
    public DateTime SyncDate { get; set; }
    #endregion

    #region Runtime Fields
    /// <summary>
    /// Carries no Ignore attribute, so sqlite-net maps it to a column like the fields above.
    /// </summary>
    public bool IsFavourite { get; set; }
    #endregion
}
