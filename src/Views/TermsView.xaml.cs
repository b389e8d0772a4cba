/*
 * Accepting the terms stores a true preference flag, then replaces the main page with the app
 * shell.
 */
namespace App.Views;

public sealed partial class TermsPage : ContentPage
{
	public TermsPage()
	{
		this.InitializeComponent();
	}

	private async void OnAcceptClicked(object sender, EventArgs e)
	{
		Preferences.Set(StringTable.aka(1793868463), true);
		Application.Current!.MainPage = new AppShell();
	}
}
