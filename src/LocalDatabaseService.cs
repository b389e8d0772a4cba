/*
 * Reads and writes MeterRegistration2 rows through the inherited SQLite connection: list all,
 * clear, bulk insert, delete and look up by TravkarItemId. Each method awaits Init before touching
 * the connection. Most methods catch exceptions, write the message to debug output and return an
 * empty list, 0 or null instead of throwing.
 */
using System.Diagnostics;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;

public sealed class LocalDatabaseService : LocalDatabase
{
    public async Task<List<MeterRegistration2>> GetAllItems()
    {
        try
        {
            await this.Init();
            return await this.Connection.Table<MeterRegistration2>().ToListAsync();
        }
        catch (Exception ex)
        {
            Debug.WriteLine(ex.Message);
            // A failure returns an empty list, the same result as an empty table.
            return new List<MeterRegistration2>();
        }
    }

    public async Task ClearTable()
    {
        try
        {
            await this.Init();
            // The mapping is built from the type, and every row of that table is deleted; errors
            // are only logged.
            await this.Connection.DeleteAllAsync(new TableMapping(typeof(MeterRegistration2)));
        }
        catch (Exception ex)
        {
            Debug.WriteLine(ex.Message);
        }
    }

    public async Task<int> DeleteItem(MeterRegistration2 item)
    {
        await this.Init();
        // No try/catch here, so exceptions reach the caller; the row is matched by its primary key
        // and the deleted-row count is returned.
        return await this.Connection.DeleteAsync(item);
    }

    public async Task<int> InsertAll(List<MeterRegistration2> items)
    {
        try
        {
            await this.Init();
            // The true argument runs the whole batch in one transaction, so a failure inserts none
            // of it and 0 is returned.
            return await this.Connection.InsertAllAsync(items, true);
        }
        catch (Exception ex)
        {
            Debug.WriteLine(ex.Message);
            return 0;
        }
    }

    public async Task<MeterRegistration2> FindItemById(int id)
    {
        try
        {
            await this.Init();
            System.Linq.Expressions.Expression<Func<MeterRegistration2, bool>> searchQueryOutput = item => item.TravkarItemId == id;
            // FirstOrDefaultAsync gives null when no row matches, the same value as a caught
            // error.
            return await this.Connection.Table<MeterRegistration2>().Where(searchQueryOutput).FirstOrDefaultAsync();
        }
        catch (Exception ex)
        {
            Debug.WriteLine(ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Same behavior as DeleteItem, errors included.
    /// </summary>
    public Task<int> DeleteAsync(MeterRegistration2 item) => DeleteItem(item);
}
