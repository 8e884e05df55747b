using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Services;
using SQLite;

namespace Logbook.MAUI.Core.Database;

/// <summary>
/// Opens the database file at the platform path with the platform key. DateTimes are stored as
/// text, so SQL such as date('now') writes values the models can read back.
/// </summary>
public class LogbookDatabase : ILogbookDatabase
{
    private const string DatabaseFileName = "logbook.db3";

    /// <summary>
    /// Each table is named after its model class.
    /// </summary>
    private static readonly Type[] TableTypes =
    {
        typeof(AppMessageView), typeof(DeletedItem), typeof(LogbookLock), typeof(ManualAdjustment),
        typeof(Profile), typeof(Supervisor), typeof(TermsAcceptance), typeof(Trip),
        typeof(TripValidation), typeof(Vehicle)
    };

    private readonly IDatabaseService _databaseService;
    private readonly SemaphoreSlim _openLock = new(1, 1);
    private SQLiteAsyncConnection _connection;

    public LogbookDatabase(IDatabaseService databaseService)
    {
        _databaseService = databaseService;
    }

    public async Task<SQLiteAsyncConnection> GetDbConnectionAsync()
    {
        if (_connection != null)
            return _connection;

        await _openLock.WaitAsync();
        try
        {
            if (_connection == null)
            {
                var connectionString = new SQLiteConnectionString(
                    _databaseService.GetDbPath(DatabaseFileName),
                    SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex,
                    storeDateTimeAsTicks: false,
                    key: await _databaseService.GetKey());

                var connection = new SQLiteAsyncConnection(connectionString);
                await connection.CreateTablesAsync(CreateFlags.None, TableTypes);
                _connection = connection;
            }

            return _connection;
        }
        finally
        {
            _openLock.Release();
        }
    }
}
