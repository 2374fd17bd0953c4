/*
 * Runs the Xamarin.Forms application: the constructor loads the XAML, registers the
 * "BasePageTemplate" control template and marks the shared AppManager as active. OnSleep and
 * OnResume toggle that active flag, and a resume after startup also refreshes device information
 * and schedules a survey check. Incoming app links are stored as pending and processed at once
 * only when the app is ready. The remaining handlers serve controls in the shared page template:
 * most play a bounce animation and then navigate, and a horizontal pan gesture acts as a back
 * swipe.
 */
using System;
using System.Threading.Tasks;

using AppPacientes.CustomRenderers;
using AppPacientes.Locale;
using AppPacientes.Models;
using AppPacientes.Models.Enums;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppPacientes.Debug;
using AppPacientes.Helpers;

namespace AppPacientes
{
    /// <summary>
    /// Clase principal de la app.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Singleton taken once in the constructor; lifecycle methods also reach it through
        /// AppManager.Instance.
        /// </summary>
        readonly AppManager _appManager;

        /// <summary>
        /// Pan accumulators, reset on Started, grown on Running and compared on Completed.
        /// </summary>
        double _dragX, _dragY;

        public App()
        {
            // A failure while loading XAML or building the template is only written to the
            // console, so the AppManager lines after the catch still run.
            try
            {
                InitializeComponent();
                Resources["BasePageTemplate"] = new ControlTemplate(LoadDataTemplate);
            }
            catch (Exception e)
            {
                Console.WriteLine($"Excepcion al inicializar la app: {e}");
            }
            _appManager = AppManager.Instance;
            _appManager.IsActive = true;
        }

        protected override void OnSleep()
        {
            Logger.LogDebug("XamarinForms -> OnSleep()", null, "OnSleep");
            AppManager.Instance.IsActive = false;
        }

        protected override void OnResume()
        {
            Logger.LogDebug("XamarinForms -> OnResume()", null, "OnResume");
            AppManager.Instance.IsActive = true;

            // During startup the resume work is skipped, so there is no device refresh and no
            // survey check.
            if (AppManager.Instance.AppStart)
            {
                return;
            }

            PreferencesManager.RecogerInformacionDispositivo();

            try
            {
                // The callback returns false, so it fires once, one second later; this catch only
                // covers scheduling, not the later callback.
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    _appManager.PushNotificationService.CheckEncuestas().ConfigureAwait(false);
                    return false;
                });
            }
            catch (Exception e)
            {
                Logger.LogError(e.ToString(), null, "OnResume");
            }
        }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            base.OnAppLinkRequestReceived(uri);

            Logger.LogDebug($"Ha llegado un enlace mediante AppLink: {uri}", null, "OnAppLinkRequestReceived");

            // Kept in Extras so the link is still available when it cannot be processed yet.
            Extras.AppLinkPendiente = uri;

            // On first run or before initialization, the link stays pending for later processing.
            if (!Extras.Inicio_FirstRun && AppManager.Instance.IsInitialized)
            {
                AppLinkService.CheckAppLinks();
            }
        }

        private void AbrirPagina(Pagina pagina)
        {
            // The current page is marked as not appeared before leaving it; 20 is passed as the
            // delay argument.
            if (Navigator.GetCurrentPage() is ExtendedContentPage ecp)
            {
                ecp.HasAppeared = false;
            }
            _appManager.Navigator.GoToPageWithDelay(pagina, false, false, 20);
        }

        private void Atras()
        {
            Navigator.GoBack();
        }

        private async void OnBackButtonPressed(object sender, EventArgs e)
        {
            try
            {
                // A null sender returns without animating or navigating.
                if (sender == null)
                {
                    return;
                }
                // The bounce is awaited so the animation ends before navigation starts.
                await _appManager.Animator.Bounce(sender as VisualElement, 0.8, 100).ConfigureAwait(false);
                Atras();
            }
            catch (Exception error)
            {
                Logger.LogError(error.ToString(), null, "OnBackButtonPressed");
            }
        }

        private async void OnGestionUsuariosPressed(object sender, EventArgs e)
        {
            try
            {
                await _appManager.Animator.Bounce(sender as VisualElement, 0.8, 100).ConfigureAwait(false);
                AbrirPagina(Pagina.GestionUsuarios);
            }
            catch (Exception error)
            {
                Logger.LogError(error.ToString(), null, "OnGestionUsuariosPressed");
            }
        }
        private void OnCerrarSesion(object sender, EventArgs e)
        {
            // The confirmation dialog and the navigation that follows run on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {

                    // If the user declines, the session and the page stay as they are.
                    if (!await UIManager.DisplayConfirmacion("Se cerrará la sesión actual, ¿desea continuar?", ""))
                    {
                        return;
                    }

                    //Eliminar Usuario Logado
                    await GestorUsuarios.CerrarSesionActual();

                    //Recargar app
                    await Navigator.GoBackToPage(Pagina.MenuPrincipal);

                }
                catch (Exception ex)
                {
                    Logger.LogError(ex.ToString(), null, "OnCerrarSesion");
                }
            });
        }

        private async void OnConfiguracionPressed(object sender, EventArgs e)
        {
            try
            {
                await _appManager.Animator.Bounce(sender as VisualElement, 0.8, 100).ConfigureAwait(false);
                AbrirPagina(Pagina.Configuracion);
            }
            catch (Exception error)
            {
                Logger.LogError(error.ToString(), null, "OnConfiguracionPressed");
            }
        }

        private async void OnSalirPressed(object sender, EventArgs e)
        {
            try
            {
                // Unlike OnCerrarSesion, this clears UsuarioLogado, saves the Usuarios preference
                // and reloads the whole app.
                if (await UIManager.DisplayConfirmacion(AppResources.CerrarConfirmacion, "").ConfigureAwait(false))
                {
                    GestorUsuarios.UsuarioLogado = null;
                    await PreferencesManager.SavePreference(TipoPreferencia.Usuarios, "OnSalirPressed").ConfigureAwait(false);
                    Navigator.ReloadApp();
                }
            }
            catch (Exception error)
            {
                Logger.LogError(error.ToString(), null, "OnSalirPressed");
            }
        }

        private async void OnTelefonoPressed(object sender, EventArgs e)
        {
            try
            {
                await _appManager.Animator.Bounce(sender as VisualElement, 0.8, 100).ConfigureAwait(false);
                AbrirPagina(Pagina.Contacto);
            }
            catch (Exception error)
            {
                Logger.LogError(error.ToString(), null, "OnTelefonoPressed");
            }
        }

        private void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // TotalX is cumulative since the gesture started, so each update adds the
                    // whole offset again: updates of 50, 100 and 150 give _dragX = 300.
                    _dragX += e.TotalX;
                    // The absolute value makes both upward and downward movement count against the
                    // swipe.
                    _dragY += Math.Abs(e.TotalY);
                    break;

                case GestureStatus.Started:
                    _dragX = 0;
                    _dragY = 0;
                    break;

                case GestureStatus.Completed:
                    // This is a back swipe only for a mostly horizontal drag to the right. For
                    // example, _dragX 400 and _dragY 200 pass all three tests (400 > 300, 400 >
                    // 200, 200 > 150). With _dragY 300 the difference is only 100, so nothing
                    // happens. A leftward drag makes _dragX negative and never triggers.
                    if (_dragX > 300 && _dragX > _dragY && _dragX - _dragY > 150)
                    {
                        Atras();
                    }
                    break;
            }
        }
    }
}
