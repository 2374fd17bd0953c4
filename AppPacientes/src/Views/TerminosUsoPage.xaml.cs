/*
 * A gate page that shows the terms of use until the user accepts them. On its first appearance it
 * reads the stored acceptance flag and either goes straight to the main menu or clears the loading
 * state so the user can act. Commands bound from XAML either open the license details or privacy
 * policy, or record acceptance, save preferences and continue to the menu. IsLoading is set before
 * each save or navigation and cleared only when the user must act or saving fails.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AppPacientes.CustomRenderers;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Models.Enums;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TerminosUsoPage : ExtendedContentPage
    {
        public ICommand OnAceptarLicencia { get; private set; }
        public ICommand OnVerTerminos { get; private set; }

        /// <summary>
        /// Makes OnAppearing run the acceptance check and possible redirect once, not again when
        /// the user returns from the license page.
        /// </summary>
        private bool _alreadyAppeared;
        private bool _isLoading;

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged();
            }
        }

        public TerminosUsoPage()
        {
            InitializeComponent();

            OnAceptarLicencia = new Command(AceptarLicencia);
            OnVerTerminos = new Command<string>(AbrirPagina);

            NavigationPage.SetHasNavigationBar(this, false);

            // The page starts in the loading state until OnAppearing has read the stored
            // acceptance flag.
            IsLoading = true;
            HasParent = false;

            // The page is its own binding context, so XAML binds directly to the commands and
            // IsLoading.
            BindingContext = this;
        }

        protected override async void OnAppearing()
        {
            if (!_alreadyAppeared)
            {
                _alreadyAppeared = true;
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (PreferencesManager.Preferences.LicenciaAceptada)
                    {
                        Continuar();
                    }
                    else
                    {
                        IsLoading = false;
                    }
                });
            }

            base.OnAppearing();
        }

        private async void AbrirPagina(string pagina)
        {
            try
            {
                // Only "terminos" and "politica" do anything; any other parameter, including null,
                // is ignored.
                if (pagina == "terminos")
                {
                    await _appManager.Navigator.GoToPage(Pagina.InformacionLicencia).ConfigureAwait(true);
                }
                else if (pagina == "politica")
                {
                    await DeviceManager.OpenInDeviceBrowser("http://www.clinica-ejemplo.example/es/pagina/politica-privacidad/").ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed because an async void command has no caller to
                // observe them.
                Logger.LogError(ex.ToString(), null, nameof(AbrirPagina));
            }
        }

        private async void AceptarLicencia()
        {
            try
            {
                IsLoading = true;
                // Set before the save, so the accepted terms are on disk when the menu shows.
                PreferencesManager.Preferences.LicenciaAceptada = true;
                await PreferencesManager.SavePreference(TipoPreferencia.Preferencias, "AceptarLicencia").ConfigureAwait(true);
                Continuar();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString(), null, "AceptarLicencia");
                // Only a failed save clears the loading state; the in-memory flag set above
                // remains true.
                IsLoading = false;
            }
        }

        private async void Continuar()
        {
            try
            {
                IsLoading = true;
                // If navigation fails, the error is only logged and IsLoading stays true.
                await _appManager.Navigator.GoToPage(Pagina.MenuPrincipal).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString(), null, nameof(Continuar));
            }
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
    }
}
