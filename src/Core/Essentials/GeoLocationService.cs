/*
 * Finds where the device is and returns the matching addresses, each holding only the city.
 */
using Logbook.MAUI.Features.Trip.Models;
using Microsoft.Maui.Devices.Sensors;

namespace Logbook.MAUI.Core.Essentials;

/// <summary>
/// Looks up the device's position (the last known one when there is one) and turns it into
/// addresses.
/// </summary>
public class GeoLocationService : IGeoLocationService
{
    private readonly IGeolocation _geolocation;
    private readonly IGeocoding _geocoding;

    public GeoLocationService(IGeolocation geolocation, IGeocoding geocoding)
    {
        _geolocation = geolocation;
        _geocoding = geocoding;
    }

    public async Task<IEnumerable<Address>> GetAddressesAsync()
    {
        // A cached last known fix is used when there is one, so a fresh medium-accuracy request
        // runs only when none is cached.
        var location = await _geolocation.GetLastKnownLocationAsync()
                       ?? await _geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
        // With no position at all the caller gets an empty list rather than null.
        if (location == null)
            return Enumerable.Empty<Address>();

        var placemarks = await _geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude);
        // Only each placemark's Locality is kept. A null placemark result also gives an empty
        // list.
        return placemarks?.Select(p => new Address { City = p.Locality }) ?? Enumerable.Empty<Address>();
    }
}
