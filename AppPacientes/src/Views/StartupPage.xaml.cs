/*
 * Shows a splash page that, on its first appearance, waits two seconds, runs AppManager.InitConfig
 * on the main thread and then calls Continuar. Continuar records first-install dates when none
 * exist and navigates to the main menu or to the terms of use, depending on whether the license
 * was accepted.
 */
using AppPacientes.CustomRenderers;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Models.Enums;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartupPage : ExtendedContentPage
    {
        /// <summary>
        /// Set before the timer is scheduled, so repeated OnAppearing calls never start a second
        /// timer.
        /// </summary>
        private bool _alreadyAppeared;

        #region Constructores

        public StartupPage()
        {
            InitializeComponent();
        }

        #endregion Constructores

        #region Metodos Privados

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Only the first appearance loads the settings and navigates on.
            if (_alreadyAppeared)
            {
                return;
            }
            _alreadyAppeared = true;

            // Returning false from the callback makes this timer fire only once.
            Device.StartTimer(TimeSpan.FromSeconds(2), () =>
            {
                // Configuration loading and navigation are marshalled to the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await AppManager.InitConfig().ConfigureAwait(true);
                    Continuar();
                });
                return false;
            });
        }

        private async void Continuar()
        {
            try
            {
                IsLoading = true;
                // With no first-install date, this is a first run, and the update date gets the
                // same timestamp.
                if (!PreferencesManager.Preferences.FechaPrimeraInstalacion.HasValue)
                {
                    Extras.Inicio_FirstRun = true;
                    PreferencesManager.Preferences.FechaPrimeraInstalacion = DateTime.Now;
                    PreferencesManager.Preferences.FechaActualizacion = PreferencesManager.Preferences.FechaPrimeraInstalacion;
                }

                if (PreferencesManager.Preferences.LicenciaAceptada)
                {
                    await _appManager.Navigator.GoToPage(Models.Enums.Pagina.MenuPrincipal, false, false).ConfigureAwait(true);
                }
                else
                {
                    await _appManager.Navigator.GoToPage(Models.Enums.Pagina.TerminosDeUso, false, false).ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown, so navigation failures stay inside
                // this async void method.
                Logger.LogError(ex.ToString(), null, "Continuar");
            }
        }

        #endregion Metodos Privados
    }
}
