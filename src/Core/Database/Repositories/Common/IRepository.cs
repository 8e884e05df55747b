using System.Linq.Expressions;
using Logbook.MAUI.Core.Database.Models;
using SQLite;

namespace Logbook.MAUI.Core.Database.Repositories.Common;

/// <summary>
/// https://github.com/SQLite/SQLite.Net-PCL/wiki#api
/// </summary>
public interface IRepository<T> where T: class, new()
{
	/// <summary>
	/// Gets the list.
	/// </summary>
	/// <example>
	/// Usage:
	/// repository.Query("select * from Customer", null);
	/// repository.Query("select Date from Customer order by Date desc", null);
	/// </example>
	Task<List<T>> QueryAsync(string query, params object[] args);

	/// <summary>
	/// Scalars this query
	/// </summary>
	/// <example>
	/// Usage:
	/// repository.ScalarAsync("select count(*) from Customer", null);
	/// </example>
	Task<int> ScalarAsync(string query, params object[] props);
	Task<TResult> ScalarAsync<TResult>(string query, params object[] props);

	/// <summary>
	/// Filters with a LINQ expression that SQLite-net translates to SQL.
	/// </summary>
	Task<List<T>> FindAsync(Expression<Func<T, bool>> predicate);

	/// <summary>
	/// Executes the query and returns the matching objects
	/// </summary>
	Task<List<T>> FindAsync(string query, params object[] p);

	/// <summary>
	/// Finds one record by key
	/// </summary>
	/// <returns>If no item is found return null</returns>
	Task<T> GetAsync(Expression<Func<T, bool>> predicate);

	
	/// <summary>
	/// Updates the item in the database
	/// </summary>
	/// <returns>Returns the updated item</returns>
	Task<T> UpdateAsync(T item);

	/// <summary>
	/// Saves the item.
	/// Id is populated
	/// </summary>
	/// <param name="item"></param>
	Task<T> UpsertAsync(IPersistable item);

	/// <summary>
	/// Deletes the specified item. 
	/// A derived class can throw a DerivedDataException if business rules specify it
	/// </summary>
	Task<int> DeleteAsync(T item);


	/// <summary>
	/// Deletes all items bounded to the driver.
	/// </summary>
	Task DeleteAllAsync();

	/// <summary>
	/// Inserts the item and returns it.
	/// </summary>
	Task<T> AddAsync(T item);
}
