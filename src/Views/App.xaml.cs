/*
 * Picks the first page at startup: the shell when a stored flag is true, otherwise the terms page
 * inside a navigation page, after wiping all preferences and secure storage if a saved marker
 * differs from the expected value.
 */
namespace App.Views
{
    public sealed partial class ThemedApplication : Microsoft.Maui.Controls.Application
    {
        public ThemedApplication()
        {
            InitializeComponent();
            // Runs before the flag is read, so a wipe sends the user back to the terms page.
            ResetStoredDataOnVersionChange();
            if (Microsoft.Maui.Storage.Preferences.Get(StringTable.Get(1793868463), false))
            {
                MainPage = new AppShell(); 
            }
            else
            {
                MainPage = new Microsoft.Maui.Controls.NavigationPage(new TermsPage()); 
            }
        }
    private void ResetStoredDataOnVersionChange()
    {
        try
    {
        if (Microsoft.Maui.Storage.Preferences.Get(StringTable.Get(1793868501), string.Empty) != StringTable.Get(1793868541))
        {
            Microsoft.Maui.Storage.Preferences.Clear();
            Microsoft.Maui.Storage.SecureStorage.RemoveAll();
            // Stored again after clearing, so the wipe repeats only when the expected value
            // changes.
            Microsoft.Maui.Storage.Preferences.Set(StringTable.Get(1793868501), StringTable.Get(1793868541));
        } 
    }
            catch (System.Exception exception)
            {
                System.Console.WriteLine(StringTable.Get(1793868529) + exception.Message);
            }
        }
    }
}
