/*
 * Displays a page built from XAML whose back handler hands a fixed download address to the
 * platform launcher, which opens it outside the app.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using Microsoft.Maui.Controls.Internals;

namespace App.Views;

public sealed partial class ExpirePage : ContentPage
{
	public ExpirePage()
	{
		// Loads the layout declared in the page's XAML, so it must run before any named element is
		// used.
		InitializeComponent();
	}
	
	/// <summary>
	/// The async void form fits the event-handler signature, and nothing runs after the awaited
	/// launch.
	/// </summary>
	async void OnBackClicked(object sender, EventArgs e)
	{
		await Launcher.OpenAsync("https://vendor.example/download");
	}
}
