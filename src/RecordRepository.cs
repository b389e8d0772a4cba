using SQLite;

/// <summary>
/// Provides central methods to interact with a SQLite Database.
/// </summary>
public sealed class RecordRepository : LocalDatabase
{
    #region METHODS

    /// <inheritdoc cref="SQLiteAsyncConnection.InsertAllAsync(System.Collections.IEnumerable, bool)"/>
    public async Task<int> InsertAllListClientAsync(List<KeyedEntity> items)
    {
        // Any failure, including during initialisation, yields 0 rows inserted instead of
        // throwing.
        try
        {
            // Initialises the connection first, since Connection is used with a null-forgiving
            // operator.
            await InitAsync();
            return await Connection!.InsertAllAsync(items);
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <inheritdoc cref="SQLiteAsyncConnection.DeleteAsync(object)"/>
    public async Task<int> DeleteAsync(KeyedEntity record)
    {
        // Unlike the other methods here, exceptions from initialisation or the delete reach the
        // caller.
        await InitAsync();
        return await Connection!.DeleteAsync(record);
    }

    /// <summary>
    /// Deletes all <see cref="KeyedEntity"/>
    /// </summary>
    public async Task DeleteAllAsync()
    {
        // Failures are swallowed, so callers cannot tell whether the table was cleared.
        try
        {
            await InitAsync();
            await Connection!.DeleteAllAsync(new TableMapping(typeof(KeyedEntity)));
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Gets a list with all <see cref="KeyedEntity"/>
    /// </summary>
    /// <returns>List of <see cref="KeyedEntity"/></returns>
    public async Task<List<KeyedEntity>> GetAllAsync()
    {
        // On any failure an empty list is returned, indistinguishable from an empty table.
        try
        {
            await InitAsync();
            return await Connection!.Table<KeyedEntity>().ToListAsync();
        }
        catch (Exception)
        {
            return new List<KeyedEntity>();
        }
    }
    #endregion

    /// <inheritdoc cref="SQLiteAsyncConnection.InsertAsync(object)"/>
    public async Task<int> InsertAsync(KeyedEntity record)
    {
        await InitAsync();
        return await Connection!.InsertAsync(record);
    }

    public Task<int> SaveItemAsync(KeyedEntity record) => InsertAsync(record);
}
