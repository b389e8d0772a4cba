/*
 * View model behind the forgot-password and account-activation screens. Each of its three server
 * commands builds a PasswordResetRequest and sends it through the injected IRequestProcessor. A
 * result_code of 200 either shows a confirmation toast or navigates to the login route; any other
 * code shows the server's Message in a short toast. ResetPassword uses LoginForgoted as the email,
 * while the other two commands use the current session user's email. ResetPassword checks its
 * inputs in a fixed order: both fields non-empty, then the password regex, then a code length of
 * six.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using App.Utils.Constants;
using System.Text.RegularExpressions;
using Resources = App.Resources;
using Views = App.Views;

[QueryProperty(nameof(LoginForgoted), "loginForgoted")]
public sealed partial class ForgotPasswordViewModel2 : PageViewModel
{
    /// <summary>
    /// All three server calls go through this constructor-injected processor.
    /// </summary>
    private readonly IRequestProcessor _account_api;

    /// <summary>
    /// Disabled on the first RequestActivationCode call and never set back to true in this class,
    /// so a bound control stays off for the rest of the page's life.
    /// </summary>
    [ObservableProperty] private bool isRequestActivationCodeEnabled = true;
    [ObservableProperty] private string loginForgoted;
    [ObservableProperty] private string loginActivated;
    [ObservableProperty] private string newPassword;
    [ObservableProperty] private string resetCode;
    [ObservableProperty] private string activationCode;

    public ForgotPasswordViewModel2(IRequestProcessor account_api)
    {
        _account_api = account_api;
    }

    [RelayCommand]
    async Task BackToLogin()
    {
        await Shell.Current.GoToAsync(AppRoutes.LoginPage);
    }

    [RelayCommand]
    async Task RequestActivationCode()
    {
        // Cleared before the await, so the control is already off while the request is in flight.
        IsRequestActivationCodeEnabled = false;
        // Only the email identifies the user here; the password and code fields carry
        // StringConstants values rather than user input.
        PasswordResetRequest requestData = new PasswordResetRequest
        {
            Email = AppSession.CurrentUser().Email,
            NewPassword = StringConstants.dummy_password,
            ResetCode = StringConstants.dummy_reset_activation_code
        };
        ApiResponse result = await _account_api.ResendActivationCode(requestData);
        // Only 200 counts as success.
        if (result.result_code == 200)
        {
            await Toast.Make(Resources.Language.Messages.resend_activation_code_mess_sent, ToastDuration.Long, 18).Show();
        }
        else
        {
            await Toast.Make(result.Message, ToastDuration.Short, 18).Show();
        }
    }

    [RelayCommand]
    async Task ResetPassword()
    {
        // If either field is null or empty, the command returns without any message.
        if (!string.IsNullOrEmpty(NewPassword) && !string.IsNullOrEmpty(ResetCode))
        {
            string pattern = StringConstants.password_regex;
            if (Regex.IsMatch(NewPassword, pattern))
            {
                // Only the length is checked, so any six characters pass; a five-character code
                // gets the reset_code_required toast.
                if (ResetCode.Length == 6)
                {
                    PasswordResetRequest requestData = new PasswordResetRequest
                    {
                        Email = LoginForgoted,
                        NewPassword = NewPassword,
                        ResetCode = ResetCode
                    };
                    ApiResponse result = await _account_api.ResetPassword(requestData);
                    if (result.result_code == 200)
                    {
                        // On success the page is left for the login route rather than showing a
                        // toast.
                        await Shell.Current.GoToAsync(AppRoutes.LoginPage);
                    }
                    else
                    {
                        await Toast.Make(result.Message, ToastDuration.Short, 18).Show();
                    }
                }
                else
                {
                    await Toast.Make(Resources.Language.Auth.reset_code_required, ToastDuration.Long, 18).Show();
                }
            }
            else
            {
                // A password that fails the regex gets a modal alert instead of a toast.
                await Shell.Current.DisplayAlert(Resources.Language.Auth.forgot_button, Resources.Language.Auth.message_password, Resources.Language.General.ok);
            }
        }
    }

    [RelayCommand]
    async Task ActivationPassword()
    {
        // An empty code returns silently, while a code of the wrong length shows a toast.
        if (!string.IsNullOrEmpty(ActivationCode))
        {
            if (ActivationCode.Length == 6)
            {
                // Sends the session user's email with the typed code as ResetCode and a
                // placeholder password.
                PasswordResetRequest requestData = new PasswordResetRequest
                {
                    Email = AppSession.CurrentUser().Email,
                    NewPassword = StringConstants.dummy_password,
                    ResetCode = ActivationCode
                };
                ApiResponse result = await _account_api.ActivateAccount(requestData);
                if (result.result_code == 200)
                {
                    await Shell.Current.GoToAsync(AppRoutes.LoginPage);
                }
                else
                {
                    await Toast.Make(result.Message, ToastDuration.Short, 18).Show();
                }
            }
            else
            {
                await Toast.Make(Resources.Language.Auth.reset_code_required, ToastDuration.Long, 18).Show();
            }
        }
    }

}
