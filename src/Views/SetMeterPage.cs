/*
 * Builds the page's XAML layout and binds it to the given ChargeViewModel.
 */
using Microsoft.Maui.Controls;

namespace App.Views
{
    public sealed partial class SetMeterPage : ContentPage
    {
        /// <summary>
		/// Create the Page
		/// </summary>
		public SetMeterPage(ChargeViewModel viewModel)
        {
            InitializeComponent();
            // Child controls inherit this context, so their XAML bindings resolve against the view
            // model.
            this.BindingContext = viewModel;
        }
    }
}
