/*
 * Page that keeps the view model passed to its constructor and makes it the binding source for its
 * XAML controls.
 */
namespace App.Views;

public sealed partial class ResetPasswordView : ContentPage {
    private ForgotPasswordViewModel2 viewModel;

    public ResetPasswordView(ForgotPasswordViewModel2 viewModel) {
        this.viewModel = viewModel;
        this.InitializeComponent();
        this.BindingContext = this.viewModel;
    }
}
