using System.Linq.Expressions;
using Logbook.MAUI.Core.Constants;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Logging;

namespace Logbook.MAUI.Core.Database.Repositories.Common;

/// <summary>
/// Stores T in the table named after it. Deleting a synced kind of row also records a DeletedItem,
/// so the next sync removes it on the server too.
/// </summary>
public class Repository<T> : IRepository<T> where T : class, new()
{
    protected readonly ILogbookDatabase _logbookDatabase;
    private readonly ILoggingService _loggingService;

    public Repository(ILogbookDatabase logbookDatabase, ILoggingService loggingService)
    {
        _logbookDatabase = logbookDatabase;
        _loggingService = loggingService;
    }

    public async Task<List<T>> QueryAsync(string query, params object[] args)
    {
        var connection = await _logbookDatabase.GetDbConnectionAsync();
        return await connection.QueryAsync<T>(query, args);
    }

    public Task<int> ScalarAsync(string query, params object[] props)
    {
        return ScalarAsync<int>(query, props);
    }

    public async Task<TResult> ScalarAsync<TResult>(string query, params object[] props)
    {
        var connection = await _logbookDatabase.GetDbConnectionAsync();
        return await connection.ExecuteScalarAsync<TResult>(query, props);
    }

    public async Task<List<T>> FindAsync(Expression<Func<T, bool>> predicate)
    {
        var connection = await _logbookDatabase.GetDbConnectionAsync();
        return await connection.Table<T>().Where(predicate).ToListAsync();
    }

    public Task<List<T>> FindAsync(string query, params object[] p)
    {
        return QueryAsync(query, p);
    }

    public async Task<T> GetAsync(Expression<Func<T, bool>> predicate)
    {
        var connection = await _logbookDatabase.GetDbConnectionAsync();
        return await connection.Table<T>().FirstOrDefaultAsync(predicate);
    }

    public async Task<T> UpdateAsync(T item)
    {
        var connection = await _logbookDatabase.GetDbConnectionAsync();
        await connection.UpdateAsync(item);
        return item;
    }

    /// <summary>
    /// A row without an Id is inserted and gets one; a row with an Id is updated.
    /// </summary>
    public async Task<T> UpsertAsync(IPersistable item)
    {
        var connection = await _logbookDatabase.GetDbConnectionAsync();
        if (item.Id == 0)
            await connection.InsertAsync(item);
        else
            await connection.UpdateAsync(item);

        return item as T;
    }

    public async Task<int> DeleteAsync(T item)
    {
        var connection = await _logbookDatabase.GetDbConnectionAsync();
        var deleted = await connection.DeleteAsync(item);

        if (deleted > 0 && item is ISyncable syncable)
        {
            await connection.InsertAsync(new DeletedItem
            {
                ItemGuid = syncable.ItemGuid,
                ItemType = typeof(T).Name,
                SyncDate = DateTime.UtcNow
            });
        }

        return deleted;
    }

    /// <summary>
    /// Empties the whole table; no DeletedItem is recorded, so the server keeps the rows.
    /// </summary>
    public async Task DeleteAllAsync()
    {
        var connection = await _logbookDatabase.GetDbConnectionAsync();
        await connection.DeleteAllAsync<T>();
    }

    public virtual async Task<T> AddAsync(T item)
    {
        var connection = await _logbookDatabase.GetDbConnectionAsync();
        await connection.InsertAsync(item);
        return item;
    }

    /// <summary>
    /// Logs a failure with the name of the method it happened in.
    /// </summary>
    protected void TrackException(string methodName, Exception exception)
    {
        _loggingService.LogException(exception, new Dictionary<string, string> { { AppConstants.Logging.MethodName, methodName } });
    }
}
