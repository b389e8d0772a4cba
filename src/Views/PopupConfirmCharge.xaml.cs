/*
 * Confirmation page whose XAML binds to the injected charge view model; cancelling navigates away
 * through Shell to a stored route.
 */
namespace App.Views;
public sealed partial class ChargeConfirmPopup : ContentPage
{
	private readonly ChargeViewModel _viewModel;

	public ChargeConfirmPopup(ChargeViewModel viewModel)
	{
		_viewModel = viewModel;
		InitializeComponent();
		// Assigned after InitializeComponent, so the XAML bindings resolve against the view model.
		BindingContext = _viewModel;
	}

	private async void OnCancelClicked(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync(StringTable.aka(1793872948));
	}
}
