namespace App.Views;

/// <summary>
/// Shows the transfer the verifying command computed and confirms it with the submitting command.
/// </summary>
public sealed partial class TransferConfirmPage : ContentPage
{
	public TransferConfirmPage(TransferViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}

	private async void OnCancelClicked(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync("..");
	}
}
