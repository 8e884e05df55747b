/*
 * Plain data holder for one vehicle: identifiers, name, plate, favourite flag and sync state; the
 * vehicle list matches items by ItemGuid.
 */
namespace Logbook.MAUI.Features.Vehicle.Models;

public class VehicleDTO
{
    public int Id { get; set; }

    public string Name { get; set; }

    public string NumberPlate { get; set; }

    public string ItemGuid { get; set; }

    public string DriverItemGuid { get; set; }
    
    public bool IsFavourite { get; set; }

    public bool HasSyncOccured { get; set; }

    public DateTime SyncDate { get; set; }
}
