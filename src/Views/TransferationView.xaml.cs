/*
 * Transfer page whose bindings resolve against the view model passed to its constructor.
 */
namespace App.Views;

public sealed partial class TransferPage : ContentPage
{

	public TransferPage(TransferViewModel viewModel)
	{
		InitializeComponent();

		BindingContext = viewModel;
	}
}
