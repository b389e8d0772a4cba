/*
 * Builds a MAUI page whose constructor sets a new PosViewModel as binding context, and awaits that
 * view model's EnsurePosListedAsync on every navigation to the page.
 */
namespace App.Views {

    public sealed partial class PosPage : global::Microsoft.Maui.Controls.ContentPage {

        public PosPage() {
            this.InitializeComponent();
            this.BindingContext = new PosViewModel();
        }

        protected async override void OnNavigatedTo(global::Microsoft.Maui.Controls.NavigatedToEventArgs args) {
            base.OnNavigatedTo(args);
            // A direct cast: a null binding context is skipped, but one of another type would
            // throw.
            global::App.Views.PosViewModel? viewModel = ((PosViewModel?)this.BindingContext);
            if ((viewModel != null)) {
                await viewModel.EnsurePosListedAsync();
            }
        }
    }
}
