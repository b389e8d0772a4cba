/*
 * Backs both the sign-up and profile-update pages: bound properties collect the user's fields, and
 * each command checks them in a fixed order before building a RegistrationModel for the injected
 * request processor. The first failed check shows a Shell alert and ends the handler, so later
 * checks never run. While a request is awaited the shared IsSignUpEnabled flag is false; either
 * reported outcome sets it back to true and shows a toast.
 */
using App.Utils.Constants;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Input;


public sealed partial class ProfileViewModel : PageViewModel
{
    /// <summary>
    /// The toolkit's source generator turns this field into the bindable IsSignUpEnabled property
    /// that both commands set; it starts true so the form can be submitted at once.
    /// </summary>
    [ObservableProperty]
    private bool isSignUpEnabled = true;



    private DateTime? _birthDate;
    private string? _selectedVillage;
    /// <summary>
    /// Receives the RegistrationModel from each command and returns a success flag plus a message,
    /// which is shown as a toast when the call reports failure.
    /// </summary>
    private readonly IRequestProcessor _apiService;
    #region Properties

    public string? SelectedVillage
    {
        get => _selectedVillage;
        set => SetProperty(ref _selectedVillage, value);
    }

    public ICommand SignUpCommand { get; private set; }
    public ICommand UpdateProfileCommand { get; private set; }



    public DateTime? BirthDate
    {
        get => _birthDate;
        set => SetProperty(ref _birthDate, value);
    }

    // Properties for phone, etc.
    private string phone = string.Empty;
    public string Phone
    {
        get => phone;
        set => SetProperty(ref phone, value);
    }

    private string login = string.Empty;
    public string Login
    {
        get => login;
        set => SetProperty(ref login, value);
    }

    private string password = string.Empty;
    public string Password
    {
        get => password;
        set => SetProperty(ref password, value);
    }

    private string firstName = string.Empty;
    public string FirstName
    {
        get => firstName;
        set => SetProperty(ref firstName, value);
    }

    private string commericalName = string.Empty;
    public string CommericalName
    {
        get => commericalName;
        set => SetProperty(ref commericalName, value);
    }

    private string lastName = string.Empty;
    public string LastName
    {
        get => lastName;
        set => SetProperty(ref lastName, value);
    }
    #endregion

    /// <summary>
    /// Both commands are built without a CanExecute delegate, so their executability never changes;
    /// submission state is exposed only through IsSignUpEnabled.
    /// </summary>
    public ProfileViewModel(IRequestProcessor apiService)
    {
        _apiService = apiService;
        SignUpCommand = new Command(ExecuteSignUpCommand);
        UpdateProfileCommand = new Command(ExecuteUpdateProfileCommand);
    }


    /// <summary>
    /// The update-profile page's save: profile data only. All four required fields are checked first,
    /// then the phone format. Commercial name and login may be empty.
    /// </summary>
    private async void ExecuteUpdateProfileCommand()
    {
        if (!string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName) &&
        !string.IsNullOrWhiteSpace(SelectedVillage) && !string.IsNullOrWhiteSpace(Phone))
        {
            // Accepts exactly ten digits starting with 07: 0791234567 matches, while 791234567
            // (nine digits) and 07912345678 (eleven) fail. Phone is not trimmed, so a leading or
            // trailing space also fails.
            string phonePattern = @"^07[0-9]{8}$";

            if (Regex.IsMatch(Phone, phonePattern))
            {
                // Login is sent as Email untrimmed and no password is set, because this path only
                // updates profile data.
                var registration = new RegistrationModel
                {
                    Email = Login,
                    FirstName = FirstName,
                    LastName = LastName,
                    CommercialName = CommericalName,
                    Phone = Phone,
                    Village = SelectedVillage,
                };
                IsSignUpEnabled = false;
                (bool success, string message) = await _apiService.UpdateProfile(registration);
                if (success)
                {
                    IsSignUpEnabled = true;
                    await Toast.Make("تم انشاء الطلب بنجاح", CommunityToolkit.Maui.Core.ToastDuration.Short, 18).Show();
                    // Removes the value saved under Constants.SaveToken before leaving, so the
                    // login page is reached without it.
                    SecureStorage.Remove(Constants.SaveToken);

                    // The absolute login route replaces the navigation stack instead of
                    // pushing onto it.
                    await Shell.Current.GoToAsync(AppRoutes.LoginPage);
                }
                else
                {
                    IsSignUpEnabled = true;
                    await Toast.Make(message, CommunityToolkit.Maui.Core.ToastDuration.Short, 18).Show();
                }
            }
            else
            {
                // Reached only when all required fields are present but the phone format check
                // failed.
                await Shell.Current.DisplayAlert("معلومات غير صحيحة", "الرجاء التأكد من ادخال رقم هاتف صحيح", "فهمت");
            }

        }
        else
        {
            await Shell.Current.DisplayAlert("لا يمكن المتابعة", "الرجاء التأكد من ادخال جميع الحقول.", "فهمت");
        }
    }

    /// <summary>
    /// The sign-up page's registration: a login and password are required here on top of the
    /// profile fields. The checks run in order: required fields, phone format, then password
    /// characters.
    /// </summary>
    private async void ExecuteSignUpCommand()
    {
        // Unlike the update path, Login and Password are required as well; whitespace-only values
        // count as empty.
        if (!string.IsNullOrWhiteSpace(Login) && !string.IsNullOrWhiteSpace(Password) && !string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName) &&
        !string.IsNullOrWhiteSpace(SelectedVillage) && !string.IsNullOrWhiteSpace(Phone))
        {
            string phonePattern = @"^07[0-9]{8}$";
            if (Regex.IsMatch(Phone, phonePattern))
            {
                // Trimming writes back through the property so the bound field shows the cleaned
                // value; it runs after the emptiness check, so " a " becomes "a", while Password
                // is never trimmed.
                Login = Login.Trim();
                // The password pattern is checked only after the phone passes, so input with both
                // a bad phone and a bad password reports only the phone.
                if (Regex.IsMatch(Password, StringConstants.password_regex))
                {
                    var registration = new RegistrationModel
                    {
                        Email = login,
                        Password = Password,
                        FirstName = FirstName,
                        LastName = LastName,
                        CommercialName = CommericalName,
                        Phone = Phone,
                        Village = SelectedVillage,
                    };
                    // Uses the same enable flag as the profile update, so either command in flight
                    // disables submission.
                    IsSignUpEnabled = false;
                    (bool success, string message) = await _apiService.SignUp(registration);
                    if (success)
                    {
                        // Re-enabled before the toast is awaited, so the form is usable again
                        // while it shows.
                        IsSignUpEnabled = true;
                        await Toast.Make("تم تسجيل الحساب بنجاح", CommunityToolkit.Maui.Core.ToastDuration.Short, 18).Show();
                        // Unlike the profile update, the value stored under Constants.SaveToken is
                        // left in place here.
                        await Shell.Current.GoToAsync(AppRoutes.LoginPage);
                    }
                    else
                    {
                        IsSignUpEnabled = true;
                        await Toast.Make(message, CommunityToolkit.Maui.Core.ToastDuration.Short, 18).Show();
                    }
                }
                else
                {
                    await Shell.Current.DisplayAlert("معلومات غير صحيحة", "الرجاء التأكد من ادخال كلمات المرور فقط.", "فهمت");
                }

            }
            else
            {
                await Shell.Current.DisplayAlert("معلومات غير صحيحة", "الرجاء التأكد من ادخال رقم هاتف صحيح", "فهمت");
            }

        }
        else
        {
            await Shell.Current.DisplayAlert("لا يمكن المتابعة", "الرجاء التأكد من ادخال جميع الحقول.", "فهمت");
        }
    }
}
