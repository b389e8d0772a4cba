namespace App.Views;

public sealed partial class PopupConfirmPayPage : ContentPage
{
    private ChargeViewModel viewModel;

    public PopupConfirmPayPage(ChargeViewModel myModel)
    {
        viewModel = myModel;
        InitializeComponent();
        // BindingContext is set after InitializeComponent, so XAML bindings resolve against this
        // view model, including each row's PayCleanCommand.
        BindingContext = viewModel;
    }

    private async void CancelBtn_Clicked(object sender, EventArgs e)
    {
		// The "//" prefix is an absolute route: it resets the navigation stack to the home page rather
		// than popping.
		await Shell.Current.GoToAsync(AppRoutes.HomePage);
	}
}
