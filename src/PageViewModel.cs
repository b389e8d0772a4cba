/*
 * Base view model whose busy flag and title fields become generated observable properties that
 * raise change notifications through ObservableObject.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CS0108
public partial class PageViewModel : ObservableObject
{
    [ObservableProperty]
    bool isBusy;

    [ObservableProperty]
    [NotNull]
    string? title;
}
#pragma warning restore CS0108
