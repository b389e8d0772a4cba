/*
 * Opens the app's SQLite database on the first Setup call and creates its two tables. Init and
 * InitAsync are aliases, and later calls do nothing once a connection exists.
 */
using System;
using System.Threading.Tasks;
using SQLite;

public class LocalDatabase
{
    public SQLiteAsyncConnection Connection;

    public async Task Setup()
    {
        try
        {
            if (Connection is null)
            {
                // The final true makes sqlite-net store DateTime values as ticks.
                Connection = new SQLiteAsyncConnection(AppSession.GetDatabasePath(), SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache, true);
                await Connection.CreateTableAsync<KeyedEntity>();
                await Connection.CreateTableAsync<MeterRegistration2>();
            }
        }
        catch (Exception)
        {
            // A failed call leaves no connection behind, so the next call creates the tables.
            Connection = null;
        }
    }

    public Task Init() => Setup();

    public Task InitAsync() => Setup();
}
