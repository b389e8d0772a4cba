using System.Text.Json;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Views;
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
}
