/*
 * Looks up addresses asynchronously and returns them as trip Address models.
 */
using Logbook.MAUI.Features.Trip.Models;
using Microsoft.Maui.Devices.Sensors;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Logbook.MAUI.Core.Essentials;

public interface IGeoLocationService
{
    Task<IEnumerable<Address>> GetAddressesAsync();
}
