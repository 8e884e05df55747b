using SQLite;

namespace Logbook.MAUI.Core.Database;

/// <summary>
/// The app's one SQLite database.
/// </summary>
public interface ILogbookDatabase
{
    /// <summary>
    /// Opens the database on first use, creating any missing tables, and then returns the same
    /// connection.
    /// </summary>
    Task<SQLiteAsyncConnection> GetDbConnectionAsync();
}
