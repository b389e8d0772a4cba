/*
 * Page that builds its controls from XAML and binds them to a new PosViewModel.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace App.Views;

[XamlFilePath("Views\\RecordsView.xaml")]
public sealed partial class RecordsView : ContentPage
{
	public RecordsView()
	{
		InitializeComponent();
		// Each page instance gets its own view model.
		base.BindingContext = new PosViewModel();
	}
}
