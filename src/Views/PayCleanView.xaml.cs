/*
 * Code-behind for a MAUI page that builds its XAML-defined content and takes its view model
 * through the constructor.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;

namespace App.Views;

public sealed partial class PayCleanView : ContentPage
{
    public PayCleanView(ChargeViewModel viewModel)
    {
        InitializeComponent();
        // Bindings declared in the page's XAML resolve against this view model.
        BindingContext = viewModel;
    }
}
