using System.Text.Json;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using SQLite;

/// <summary>Monthly cleaning totals from the API.</summary>
public sealed partial class MonthlyCleanTotal
{
    private string englishMonth;
    private string arabicMonth;
    private decimal totalCleanings;

    /// <summary>
    /// Parameter names match the JSON keys MONTH and TOTAL_CLEAN, which is how Newtonsoft binds
    /// them.
    /// </summary>
    [JsonConstructor]
    public MonthlyCleanTotal(string MONTH, decimal TOTAL_CLEAN)
    {
        MonthEnglish = MONTH;
        TotalClean = TOTAL_CLEAN;
        // The Arabic name is computed once at construction; setting MonthEnglish later leaves
        // MonthArabic unchanged.
        MonthArabic = GetArabicMonth(MONTH);
    }

    public string MonthEnglish { get => englishMonth; set => englishMonth = value; }
    public string MonthArabic { get => arabicMonth; set => arabicMonth = value; }
    public decimal TotalClean { get => totalCleanings; set => totalCleanings = value; }

    /// <summary>
    /// The Arabic name of a month the server gives by its English name or its number; anything
    /// else is shown as it came.
    /// </summary>
    public static string GetArabicMonth(string month)
    {
        string[] arabicMonths =
        {
            "كانون الثاني", "شباط", "آذار", "نيسان", "أيار", "حزيران",
            "تموز", "آب", "أيلول", "تشرين الأول", "تشرين الثاني", "كانون الأول"
        };
        var englishMonths = System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.MonthNames;
        int index = int.TryParse(month, out int number)
            ? number - 1
            : Array.FindIndex(englishMonths, m => string.Equals(m, month?.Trim(), StringComparison.OrdinalIgnoreCase));
        return index >= 0 && index < 12 ? arabicMonths[index] : month;
    }
}
