/*
 * Sends the entered login to the account service's password reset call. On success it navigates to
 * a route from the string table, passing the login as the loginForgoted query value; on failure it
 * toasts the response message. IsForgotPasswordEnabled goes false while the command runs and back
 * to true on each branch that completes. BackToLogin only navigates to the login route.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;

public sealed partial class ForgotPasswordViewModel : PageViewModel
{
    [ObservableProperty]
    private string email;

    private string _loginForgoted = string.Empty;
    public string LoginForgoted
    {
        get => _loginForgoted;
        set => SetProperty(ref _loginForgoted, value);
    }

    [ObservableProperty]
    private bool isForgotPasswordEnabled = true;

    private readonly IRequestProcessor _accountService;

    public ForgotPasswordViewModel(IRequestProcessor accountService)
    {
        _accountService = accountService;
    }

    [RelayCommand]
    private async Task ForgotPassword()
    {
        IsForgotPasswordEnabled = false;
        if (!string.IsNullOrWhiteSpace(LoginForgoted))
        {
            // The reset reuses LoginRequest, sending the login as the user name with an empty
            // password.
            LoginRequest resetPasswordRequest = new LoginRequest()
            {
                UserName = LoginForgoted,
                Password = ""
            };
            ApiResponse response = await _accountService.RequestPasswordReset(resetPasswordRequest);
            if (response.result_code == 200)
            {
                IsForgotPasswordEnabled = true;
                await Shell.Current.GoToAsync(StringTable.aka(1793869109) + "?loginForgoted=" + LoginForgoted);
            }
            else
            {
                IsForgotPasswordEnabled = true;
                // Any result code other than 200 lands here, and 18 is the toast's text size.
                await Toast.Make(response.Message, CommunityToolkit.Maui.Core.ToastDuration.Short, 18).Show();
            }
            
        }
        else
        {
            // Blank or whitespace-only input sends no request.
            IsForgotPasswordEnabled = true;
        }
    }

    [RelayCommand]
    private async Task BackToLogin()
    {
        await Shell.Current.GoToAsync(AppRoutes.LoginPage);
    }
}
