/*
 * Page that binds to the injected view model and shows the signed-in user's email in the
 * activation field.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

namespace App.Views;

public sealed partial class ActivationPage : ContentPage
{
    private readonly ForgotPasswordViewModel2 viewModel;

    public ActivationPage(ForgotPasswordViewModel2 viewModel)
    {
        this.viewModel = viewModel;
        InitializeComponent();

        BindingContext = viewModel;
        
        // Must follow InitializeComponent, which creates the named emailToActivate element that
        // this line fills.
        emailToActivate.Text = SessionManager.GetLoginUserInfo().Email;
    }
}
