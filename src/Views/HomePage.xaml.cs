using System.Collections.ObjectModel;

namespace App.Views;

public sealed partial class HomePage : ContentPage
{
    /// <summary>
    /// Same instance as BindingContext, so setting UserBalance here updates the balance label.
    /// </summary>
    private readonly ChargeViewModel _viewModel;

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
        // Returning true keeps the timer repeating every 8 seconds for as long as the dispatcher
        // runs it.
        Dispatcher.StartTimer(TimeSpan.FromSeconds(8), () =>
        {
            ChangeImages();
            return true;
        });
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

            // Update the position to the next image
            carouselView.Position = Math.Max(0, (carouselView.Position + 1) % images.Count);

            // Animate fade in
            await carouselView.FadeTo(1, 1000); // Fade in in 1 second
        }
    }

    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);
    }
}
