/*
 * Builds the ambulance request page, binding it to a view model created in the constructor.
 * Appearing marks the view model visible and then calls Initialize, and disappearing clears that
 * flag. Clicking a button paints its border in the app's "RedAlert" resource color.
 */
using AppPacientes.CustomRenderers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PedirAmbulanciaPage : ExtendedContentPage
    {
        private readonly PedirAmbulanciaViewModel _viewModel;
        private readonly Color red = (Color)Application.Current.Resources["RedAlert"];

        public PedirAmbulanciaPage()
        {
            InitializeComponent();

            _viewModel = new PedirAmbulanciaViewModel();
            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The flag is set before Initialize runs.
            _viewModel.IsPageVisible = true;
            _viewModel.Initialize();
        }

        protected override void OnDisappearing()
        {
            _viewModel.IsPageVisible = false;
            base.OnDisappearing();
        }

        /// <summary>
        /// The sender is cast to Button, so this handler suits only buttons, and the red border
        /// stays once set.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            ((Button)sender).BorderColor = red;
        }
    }
}
