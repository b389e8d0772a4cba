/*
 * Code-behind for a contacts page that binds a new PosViewModel, asks it to load contacts on each
 * navigation to the page, and passes tapped contact images and two buttons to the platform
 * launcher.
 */
namespace App.Views;

public partial class ContactsPage : ContentPage
{
    public ContactsPage()
    {
        InitializeComponent();
        BindingContext = new PosViewModel();
    }

    protected async override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);

        var viewModel = (PosViewModel)BindingContext;
        if (viewModel != null)
            await viewModel.EnsureContactsLoadedAsync();

    }

    private async Task OpenUrl(string url)
    {
        string prefix = "Tel:";

        // A web link opens as it is; a plain phone number is dialled.
        if (!url.StartsWith("https://"))
        {
            url = prefix + url;
        }

        await Launcher.OpenAsync(new Uri(url));
    }

    private async void OnImageTapped(object? sender, TappedEventArgs e)
    {
        if (sender is Image image)
        {
            // Images bound to anything other than a Contact are ignored.
            if (image.BindingContext is Contact contact)
            {
                string? phoneNumber = contact.PhoneNum;

                await OpenUrl(phoneNumber);
            }
        }
    }

    private async void FacebookPageClicked(object sender, EventArgs e)
    {
        await Launcher.OpenAsync("https://www.facebook.com/example.company");
    }

    private async void ThegreenWebSiteBtnClicked(object sender, EventArgs e)
    {
        await Launcher.OpenAsync("https://company.example");
    }

}
