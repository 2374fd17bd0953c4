/*
 * Settings page that builds and binds a new view model each time it appears, then saves
 * preferences in the background when it disappears. Choosing a language in the picker passes that
 * language to the view model.
 */
using AppPacientes.CustomRenderers;
using AppPacientes.Helpers;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfiguracionPage : ExtendedContentPage
    {
        private ConfiguracionViewModel _viewModel;

        public ConfiguracionPage()
        {
            InitializeComponent();
            TipoPagina = Pagina.Configuracion;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A new view model is made on every appearance, so no state is carried over from a
            // previous visit.
            _viewModel = new ConfiguracionViewModel();
            BindingContext = _viewModel;
            _viewModel?.Initialize();
        }

        protected override void OnDisappearing()
        {
            _viewModel.IsBusy = true;
            // The save runs on a thread-pool task that is not awaited, so OnDisappearing returns
            // without waiting for it.
            Task.Run(async () =>
            {
                await PreferencesManager.SavePreference(TipoPreferencia.Preferencias, "OnDisappearing").ConfigureAwait(false);
            });
            _viewModel.IsBusy = false;
            base.OnDisappearing();
        }

        private void PickerIdioma_Tapped(object sender, EventArgs e)
        {
            // Focusing the picker opens its selection list when the surrounding row is tapped.
            pickerIdioma.Focus();
        }


        private async void pickerIdioma_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only an IdiomaModel selection is handled; a null SelectedItem, such as when no item
            // is selected, is ignored.
            if (pickerIdioma.SelectedItem is IdiomaModel idiomaSeleccionado)
                await _viewModel.CambiarIdioma(idiomaSeleccionado).ConfigureAwait(false);
        }
    }
}
