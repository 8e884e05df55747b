// Stand-ins for the phone's MAUI Essentials (these throw on plain net10.0). Preferences and secure
// storage are JSON files in the device's data folder, so they survive a restart as on a phone.
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace DeviceHost;

/// <summary>A string map kept in one JSON file.</summary>
public class JsonFileStore
{
    readonly string _path;
    readonly Dictionary<string, string> _values;

    public JsonFileStore(string path)
    {
        _path = path;
        _values = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
            : new Dictionary<string, string>();
    }

    public string Get(string key) { lock (_values) return _values.GetValueOrDefault(key); }
    public bool Contains(string key) { lock (_values) return _values.ContainsKey(key); }

    public void Set(string key, string value)
    {
        lock (_values)
        {
            if (value == null) _values.Remove(key); else _values[key] = value;
            File.WriteAllText(_path, JsonSerializer.Serialize(_values));
        }
    }

    public bool Remove(string key)
    {
        lock (_values)
        {
            var removed = _values.Remove(key);
            File.WriteAllText(_path, JsonSerializer.Serialize(_values));
            return removed;
        }
    }

    public void Clear()
    {
        lock (_values)
        {
            _values.Clear();
            File.WriteAllText(_path, "{}");
        }
    }
}

public class HostPreferences(JsonFileStore store) : IPreferences
{
    static string Key(string key, string sharedName) => sharedName == null ? key : $"{sharedName}/{key}";
    public bool ContainsKey(string key, string sharedName = null) => store.Contains(Key(key, sharedName));
    public void Remove(string key, string sharedName = null) => store.Remove(Key(key, sharedName));
    /// <summary>
    /// The sharedName argument is ignored and the whole file is emptied, keys of every shared name
    /// included. MAUI's Preferences.Clear(sharedName) empties only that named container.
    /// </summary>
    public void Clear(string sharedName = null) => store.Clear();
    /// <summary>
    /// A null value is stored as an empty string, because Convert.ToString gives "" for null, so
    /// the key stays. MAUI's preferences remove the key when it is set to null.
    /// </summary>
    public void Set<T>(string key, T value, string sharedName = null) =>
        store.Set(Key(key, sharedName), value is DateTime d ? d.ToBinary().ToString() : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));

    public T Get<T>(string key, T defaultValue, string sharedName = null)
    {
        var text = store.Get(Key(key, sharedName));
        if (text == null) return defaultValue;
        if (typeof(T) == typeof(DateTime)) return (T)(object)DateTime.FromBinary(long.Parse(text));
        return (T)Convert.ChangeType(text, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), System.Globalization.CultureInfo.InvariantCulture);
    }
}

public class HostSecureStorage(JsonFileStore store) : ISecureStorage
{
    public Task<string> GetAsync(string key) => Task.FromResult(store.Get(key));
    /// <summary>
    /// A null value removes the key, through JsonFileStore.Set, while MAUI's SecureStorage.SetAsync
    /// throws ArgumentNullException for it.
    /// </summary>
    public Task SetAsync(string key, string value) { store.Set(key, value); return Task.CompletedTask; }
    public bool Remove(string key) => store.Remove(key);
    public void RemoveAll() => store.Clear();
}

/// <summary>The phone's network: on until switched off (the host's `network off`).</summary>
public class HostConnectivity : IConnectivity
{
    bool _online = true;
    public bool Online
    {
        get => _online;
        set
        {
            _online = value;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
        }
    }
    public IEnumerable<ConnectionProfile> ConnectionProfiles => _online ? [ConnectionProfile.WiFi] : [];
    public NetworkAccess NetworkAccess => _online ? NetworkAccess.Internet : NetworkAccess.None;
    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
}

/// <summary>
/// The phone's position: one of a few named places (Brisbane until the host's `gps &lt;place&gt;`).
/// An address is the nearest place's name, and a place's name gives its coordinates.
/// </summary>
public class HostLocation : IGeolocation, IGeocoding
{
    public static readonly Dictionary<string, Location> Places = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Brisbane"] = new(-27.4698, 153.0251),
        ["Ipswich"] = new(-27.6145, 152.7608),
        ["Logan"] = new(-27.6392, 153.1094),
        ["Gold Coast"] = new(-28.0167, 153.4000),
        ["Toowoomba"] = new(-27.5598, 151.9507),
    };

    public Location Position { get; set; } = Places["Brisbane"];

    public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Position);
    public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(Position);
    public bool IsListeningForeground { get; private set; }
    public bool IsEnabled => true;
    public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(IsListeningForeground = true);
    public void StopListeningForeground() => IsListeningForeground = false;
    /// <summary>
    /// LocationChanged is never raised, even when Position changes while listening. MAUI
    /// geolocation raises it with each new fix during foreground listening.
    /// </summary>
    public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged;
    public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed;

    public Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
    {
        var here = new Location(latitude, longitude);
        var nearest = Places.MinBy(p => here.CalculateDistance(p.Value, DistanceUnits.Kilometers));
        return Task.FromResult<IEnumerable<Placemark>>([new Placemark { Locality = nearest.Key, Location = here, CountryCode = "AU" }]);
    }

    public Task<IEnumerable<Location>> GetLocationsAsync(string address) =>
        Task.FromResult<IEnumerable<Location>>(Places.TryGetValue(address.Trim(), out var place) ? [place] : []);
}

public class HostAppInfo : IAppInfo
{
    public string PackageName => "com.logbook.maui";
    public string Name => "Logbook";
    public string VersionString => "1.0.0";
    public Version Version => new(1, 0, 0);
    public string BuildString => "1";
    /// <summary>
    /// Empty body: nothing opens, while MAUI shows the app's system settings page here.
    /// </summary>
    public void ShowSettingsUI() { }
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

public class HostDeviceInfo : IDeviceInfo, IDeviceDisplay
{
    public string Model => "DeviceHost";
    public string Manufacturer => "DeviceHost";
    public string Name => "DeviceHost";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo => new(1080, 2340, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
}

/// <summary>App package files are the app's Resources/Raw files copied beside the program.</summary>
public class HostFileSystem(string dataFolder) : IFileSystem
{
    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(dataFolder, "cache")).FullName;
    public string AppDataDirectory => dataFolder;
    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(PackagePath(filename)));
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(PackagePath(filename)));
    static string PackagePath(string filename) => Path.Combine(AppContext.BaseDirectory, "Resources", "Raw", filename);
}
