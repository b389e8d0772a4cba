/*
 * MAUI page bound to the injected ChargeViewModel that resets its meter ID field on each
 * navigation arrival.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
namespace App.Views;
public sealed partial class ChargePage : ContentPage
{
	public ChargePage(ChargeViewModel viewModel)
	{
		InitializeComponent();
		base.BindingContext = viewModel;
	}

	protected override void OnNavigatedTo(NavigatedToEventArgs args)
	{
		base.OnNavigatedTo(args);
		Preferences.Get(OperationNames.aka(1793868115), string.Empty);
		// Clearing here means text typed on an earlier visit is gone on return.
		MeterIDTxt.Text = string.Empty;
	}
}
