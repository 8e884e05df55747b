/*
 * Supplies the database file path for a given name, and a key fetched asynchronously.
 */
using System.Threading.Tasks;

namespace Logbook.MAUI.Core.Database.Services;

public interface IDatabaseService
{
    string GetDbPath(string fileName);
    Task<string> GetKey();
}
