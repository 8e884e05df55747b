using Microsoft.Maui.Storage;

namespace Logbook.MAUI.Core.Essentials;

/// <summary>
/// Keeps the user id, server key and database key ("user_id", "server_key", "db_access_key") in
/// the device's secure storage.
/// </summary>
public class SecureStorageService : ISecureStorageService
{
    private readonly ISecureStorage _secureStorage;

    public SecureStorageService(ISecureStorage secureStorage)
    {
        _secureStorage = secureStorage;
    }

    public Task<string> GetAsync(string key) => _secureStorage.GetAsync(key);

    public Task SetAsync(string key, string value) => _secureStorage.SetAsync(key, value);

    public void Remove(string key) => _secureStorage.Remove(key);

    public void RemoveAll() => _secureStorage.RemoveAll();
}
