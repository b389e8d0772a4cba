using System.Globalization;

/// <summary>
/// Looks up the app's own strings by id. The texts are not part of this source; each id stands for
/// itself, so every lookup returns the id's decimal text as an opaque key.
/// </summary>
public static class StringTable
{
    public static string Get(int id) => id.ToString(CultureInfo.InvariantCulture);

    public static string aka(int id) => Get(id);
}

/// <summary>
/// Operation names of the records, looked up through the same table.
/// </summary>
public static class OperationNames
{
    public static string aka(int id) => StringTable.aka(id);
}
