/*
 * Declares one operation: upserting a VehicleDTO into the local database as a task.
 */
using Logbook.MAUI.Features.Vehicle.Models;
namespace Logbook.MAUI.Features.Vehicle.Services;

public interface IAddVehicleService
{
    Task UpsertVehicleToLocalDbAsync(VehicleDTO vehicle);
}
