/*
 * On each navigation to the page, it clears the page's messenger registrations, then awaits
 * initialization of the bound view model when one is set.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;

namespace App.Views;

public sealed partial class RecordsView : ContentPage
{
    protected override async void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);
        // A null BindingContext casts to null, which the check below skips; a binding context of
        // another type makes this cast throw.
        var viewModel = (PosViewModel)BindingContext;
        WeakReferenceMessenger.Default.UnregisterAll(this);
        if (viewModel != null)
        {
            await viewModel.InitializeAsync();
        }
    }
}
