// Stand-in for the MauiPopup package (not served here): a popup page is a modal page of the shell.
using Microsoft.Maui.Controls;

namespace MauiPopup.Views
{
    public class BasePopupPage : ContentPage
    {
    }
}

namespace MauiPopup
{
    public static class PopupAction
    {
        /// <summary>Closes the popup on top of the current navigation stack.</summary>
        public static async Task ClosePopup()
        {
            var navigation = Shell.Current?.Navigation;
            if (navigation?.ModalStack.LastOrDefault() is Views.BasePopupPage)
                await navigation.PopModalAsync();
        }
    }
}
