using System.Collections.ObjectModel;

namespace App.Views;

public sealed partial class HomePage : ContentPage
{
    /// <summary>
    /// Same instance as BindingContext, so setting UserBalance here updates the balance label.
    /// </summary>
    private readonly ChargeViewModel _viewModel;

    private IDispatcherTimer? _adTimer;

    public HomePage(ChargeViewModel viewModel)
    {
        _viewModel = viewModel;
        InitializeComponent();
        BindingContext = viewModel;
        // Assumes a signed-in session; the null-forgiving operator means a null user throws here.
        _viewModel.UserBalance = AppSession.GetUserData()!.Balance;
        ShowAd();
    }

    void ShowAd()
    {
        // Repeats every 8 seconds while the page is shown: navigating to the page starts it, and
        // navigating from it (covered, popped or replaced) stops it.
        _adTimer = Dispatcher.CreateTimer();
        _adTimer.Interval = TimeSpan.FromSeconds(8);
        _adTimer.Tick += (_, _) => ChangeImages();
    }

    /// <summary>
    /// async void because the timer callback cannot await it.
    /// </summary>
    async void ChangeImages()
    {
        // Find the CarouselView
        var carouselView = this.FindByName<CarouselView>("ImageCarousel");

        // Ensure the items source is an ObservableCollection<string>
        if (carouselView.ItemsSource is ObservableCollection<string> images && images.Count > 0)
        {
            // Animate fade out
            await carouselView.FadeTo(0, 1000); // Fade out in 1 second

            // The page may have left the app during the fade, and its carousel can no longer animate.
            if (Handler is null) return;

            // Update the position to the next image
            carouselView.Position = Math.Max(0, (carouselView.Position + 1) % images.Count);

            // Animate fade in
            await carouselView.FadeTo(1, 1000); // Fade in in 1 second
        }
    }

    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);
        _adTimer?.Start();
    }

    protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
        base.OnNavigatedFrom(args);
        _adTimer?.Stop();
    }
}
