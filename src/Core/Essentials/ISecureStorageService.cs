/*
 * Stores, reads and removes string values by key in secure storage.
 */
using System.Threading.Tasks;

namespace Logbook.MAUI.Core.Essentials;

public interface ISecureStorageService
{
    Task<string> GetAsync(string key);
    Task SetAsync(string key, string value);
    void Remove(string key);
    void RemoveAll();
}
