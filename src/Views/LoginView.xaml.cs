/*
 * Code-behind for a right-to-left login page: it validates input through the bound view model,
 * opens an external link, navigates to a shell route and ends the process on back press.
 */
using System;
using System.Text;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using static System.Net.Mime.MediaTypeNames;
using System.Net.Http;
using System.Net.Http.Json;
using MauiPopup;
using Application = Microsoft.Maui.Controls.Application;




namespace App.Views;
public sealed partial class LoginPage : ContentPage
{
	LoginViewModel clientVM;
	
	public LoginPage(LoginViewModel _clientVM)
	{
		clientVM = _clientVM;
		// Set before InitializeComponent so the XAML bindings resolve against the view model as
		// they are created.
		BindingContext = _clientVM;
        InitializeComponent();
		this.FlowDirection = FlowDirection.RightToLeft;

	}

	void New_Text_Changed(object sender, EventArgs e)
	{
		// Text-changed events raised before the page is loaded skip validation.
		if (this.IsLoaded == true)
		{
			clientVM.ValidateLoginInput();
		}
	}

	async void OnTapRecognized_VideoBtn(object sender, EventArgs e)
	{
		await Launcher.OpenAsync(Encoding.UTF8.GetString(Convert.FromBase64String("aHR0cHM6Ly93d3cueW91dHViZS5jb20vQHBmc21vYmlsZQ==")));
	}

	async void OnTapRecognized_GoSignup(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync(StringTable.aka(1793869163));
	}

    protected override bool OnBackButtonPressed()
    {
		// Returning true stops default back navigation, although the process has already been
		// killed.
		Android.OS.Process.KillProcess(Android.OS.Process.MyPid());

		return true;
    }
}
