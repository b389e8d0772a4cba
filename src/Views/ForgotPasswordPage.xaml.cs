/*
 * Builds the password-reset page, with the injected view model as the binding source for its
 * controls.
 */
namespace App.Views;

using Microsoft.Maui.Controls;

public sealed partial class ForgotPasswordPage : ContentPage
{
	private ForgotPasswordViewModel viewModel;
	public ForgotPasswordPage(ForgotPasswordViewModel viewModel)
	{
		this.viewModel = viewModel;
		InitializeComponent();
		BindingContext = viewModel;
	}
}
