/*
 * Runs the main menu's start-up and turns menu taps into page navigation. Initialize first awaits
 * the essential chain: service check, device registration, relogin, push token, pending
 * notifications, surveys, and saving preferences. It then starts the secondary work without
 * waiting for it. Finally, on the main thread, it clears IsBusy and the first-run and app-start
 * flags. GoToPage maps a menu key to a Pagina and hands it to the navigator, but does nothing
 * while IsBusy is set, so taps before start-up ends are ignored. Most failures are logged rather
 * than rethrown.
 */
namespace AppPacientes.Views
{
    using AppPacientes.Helpers;
    using AppPacientes.Models;
    using AppPacientes.Models.Enums;
    using AppPacientes.WebServices;
    using DataContracts;
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class MenuPrincipalViewModel : BaseViewModel
    {
        /// <summary>
        /// Bound from the view; the command parameter is the menu key string that GoToPage switches
        /// on.
        /// </summary>
        public ICommand OnPageOpenCommand { get; private set; }

        public MenuPrincipalViewModel()
        {
            // Starts busy so GoToPage ignores taps until the finally block of Initialize resets
            // IsBusy on the main thread.
            IsBusy = true;

            OnPageOpenCommand = new Command<string>(GoToPage);
        }

        private async Task ComprobarDispositivoAsync()
        {
            try
            {
                var respuesta = await WSReport.RegistrarDispositivo().ConfigureAwait(false);
                // The flag becomes true only for a non-null response with Ok, and false for any
                // other answer; an exception skips this and leaves the flag as it was.
                if (respuesta != null && respuesta.Ok)
                    Extras.DispositivoRegistrado = true;
                else
                    Extras.DispositivoRegistrado = false;
            }
            catch (Exception ex)
            {
                Debug.Logger.LogError(ex.ToString(), null, nameof(ComprobarDispositivoAsync));
            }
        }

        private async Task ComprobarLoginAsync()
        {
            try
            {
                Debug.Logger.LogInicio(nameof(ComprobarLoginAsync));
                // Raises the ValidandoUsuario lock before any work. The finally block always
                // lowers it and then sends Login, whether or not a relogin ran.
                ComienzaBloqueoLogin();
                PacienteDto usuario = GestorUsuarios.UsuarioLogado; //Se guarda el usuario logado actual
                // A relogin happens only during app start with a stored user; otherwise the method
                // only sends the lock messages.
                if (AppManager.Instance.AppStart && usuario != null)
                {
                    var respuesta = await WSUsuario.LoginUsuario(new PacienteDto() { PacienteId = usuario.PacienteId, Clave = usuario.Clave }).ConfigureAwait(false); //Si hay un usuario logado, se relogea por si ha habido cambios en el perfil
                    // The logged user is cleared before the response is checked. A rejected
                    // relogin, an empty payload, a failed parse or an exception therefore leaves
                    // nobody logged in.
                    GestorUsuarios.UsuarioLogado = null;
                    if (respuesta != null && respuesta.CodigoRespuesta == (int)CodigoRespuestaApp.Ok && !string.IsNullOrWhiteSpace(respuesta?.DatosRespuesta))
                    {
                        var newUsuario = JsonParser.Deserialize<PacienteDto>(respuesta.DatosRespuesta, nameof(ComprobarLoginAsync));
                        if (newUsuario != null)
                        {
                            // The key used for this relogin is copied onto the new user object, so
                            // the user set as logged and passed to AddOrUpdateUsuario carries it.
                            newUsuario.Clave = usuario.Clave;
                            GestorUsuarios.UsuarioLogado = newUsuario;
                            GestorUsuarios.AddOrUpdateUsuario(newUsuario);
                            // After a successful relogin, the device is registered again and its
                            // information is sent for the refreshed user.
                            await WSReport.RegistrarDispositivo().ConfigureAwait(false);
                            await WSReport.GuardarInformacionDispositivo().ConfigureAwait(false);
                        }
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                Debug.Logger.LogError(ex.ToString(), null, nameof(ComprobarLoginAsync));
                return;
            }
            finally
            {
                TerminaBloqueoLogin();
                Debug.Logger.LogFin(nameof(ComprobarLoginAsync));
            }
        }

        private void ComienzaBloqueoLogin()
        {
            _appManager.MessagingService.Send<bool>(Mensaje.ValidandoUsuario, true);
        }

        private void TerminaBloqueoLogin()
        {
            _appManager.MessagingService.Send<bool>(Mensaje.ValidandoUsuario, false);
            _appManager.MessagingService.Send(Mensaje.Login);
        }

        private async Task ComprobarEncuestasAsync()
        {
            try
            {
                Debug.Logger.LogInicio(nameof(ComprobarEncuestasAsync));

                await _appManager.PushNotificationService.CheckEncuestas().ConfigureAwait(false);

                return;
            }
            catch (Exception ex)
            {
                Debug.Logger.LogError(ex.ToString(), null, nameof(ComprobarEncuestasAsync));
                return;
            }
            finally
            {
                Debug.Logger.LogFin(nameof(ComprobarEncuestasAsync));
            }
        }

        private async Task InitEssential()
        {
            // Each step appends a sentence before it runs, so on an exception the text ends with
            // the step that failed. For example, a throw while updating the token leaves "
            // Actualizar token." as the last entry.
            string pasosInicializacion = string.Empty;
            try
            {
                // Aquí introducimos los procedimientos esenciales para el funcionamiento de la aplicación
                // al igual que proyectos previos

                pasosInicializacion += "Comprobando disponibilidad de servicio.";
                //CompruebaDisponibilidadServicio es asíncrono, pero es mejor que sea lo primero que se ejecute
                //y que si da problemas lo indique y no siga la ejecución.
                CompruebaDisponibilidadServicio();

                // Each start replaces the appointment parameters with a fresh CitaParametrosExtra
                // before any other step runs.
                PreferencesManager.CitaDatos = new CitaParametrosExtra();

                pasosInicializacion += " Registro de dispositivo.";
                await ComprobarDispositivoAsync();
                pasosInicializacion += " Comprobación de login.";
                await ComprobarLoginAsync();
                // The token is requested only when none is registered yet.
                if (!PreferencesManager.IsTokenRegistered())
                {
                    pasosInicializacion += " Actualizar token.";
                    await PreferencesManager.UpdateTokenAsync(null);
                }
                pasosInicializacion += " Comprobación de notificaciones pendientes.";
                await _appManager.PushNotificationService.CheckPendingNotification();
                pasosInicializacion += " Comprobación de encuestas.";
                await ComprobarEncuestasAsync();

                //Se guarda la información del dispositivo porque se ha actualizado
                if (PreferencesManager.Preferences.DispositivoSeHaActualizado)
                {
                    pasosInicializacion += " Dispositivo modificado, guardando información.";
                    await WSReport.GuardarInformacionDispositivo();
                }

                //Guardar las preferencias (como el login por si lo comprobase, o el dispositivosehaactualizado)
                pasosInicializacion += " Guardado de preferencias.";
                // Runs last so that flags changed by the earlier steps are persisted, including
                // DispositivoSeHaActualizado.
                await PreferencesManager.SavePreference(TipoPreferencia.Preferencias, nameof(InitEssential));
            }
            catch (Exception ex)
            {
                // The exception is swallowed after the step text and the fatal log are recorded,
                // so Initialize still goes on to InitExtra.
                Debug.DebugInfo.AddStep(pasosInicializacion, nameof(InitEssential));
                Debug.Logger.LogFatal("Excepción realizando las inicializaciones esenciales para el uso de la app", ex, nameof(InitEssential));
            }
        }

        /// <summary>
        /// Because this is async void and Initialize does not await it, Initialize's finally block
        /// can run while this method is still awaiting LiberarHuecosReservados. The UI checks are
        /// then posted to the main thread.
        /// </summary>
        private async void InitExtra()
        {
            // Read before the first await: Initialize's finally clears it while this work runs.
            bool primeraEjecucion = Extras.Inicio_FirstRun;
            // Reserved appointment slots are released before any start-up alert or push setup is
            // queued.
            await GestorCitas.LiberarHuecosReservados();

            // Empezamos con los servicios en 2º plano, cuyo resultado reside en Preferences
            // http://xamarinhelp.com/xamarin-forms-background-service-tutorial/
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed. Consider applying the 'await' operator to the result of the call.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {

                    // The check applies only on the first run, and either dimension at or below
                    // 640 triggers the alert. For example, 720x1280 shows nothing, while 600x1024
                    // alerts because the width is 600.
                    if (primeraEjecucion && (DeviceDisplay.MainDisplayInfo.Width <= 640 || DeviceDisplay.MainDisplayInfo.Height <= 640))
                    {
                        await UIManager.DisplayAlert("Su dispositivo no cumple con los requisitos mínimos de resolución para el uso de esta app. Es posible que algunos elementos no se visualicen correctamente o que ciertas funcionalidades no estén disponibles.", "", "Ok", "");
                    }

                    // On Android, push is initialised only when Google Play Services are present;
                    // otherwise an alert is shown, and only on the first run. iOS initialises push
                    // directly. Any other platform skips push setup.
                    if (DeviceManager.PlatformAndroid)
                    {
                        //Antes de solicitar el token es preciso comprobar si el dispositivo tiene la Gp Services básicas en caso de Android
                        if (DeviceManager.CheckGooglePlayServices())
                        {
                            _appManager.PushNotificationService.PushNotificationsInitialize();
                        }
                        else if (primeraEjecucion)
                        {
                            await UIManager.DisplayAlert(AppPacientes.Locale.AppResources.NoGooglePlayServices, "", "Ok", "").ConfigureAwait(true);
                        }
                    }
                    else if (DeviceManager.PlatformiOS)
                    {
                        _appManager.PushNotificationService.PushNotificationsInitialize();
                    }

                    // App links are checked on every platform after push setup, inside the same
                    // try.
                    AppLinkService.CheckAppLinks();
                }
                catch (Exception ex)
                {
                    Debug.Logger.LogFatal($"Excepción en {Helpers.Helper.GetCurrentMethod(nameof(InitExtra))}", ex, nameof(InitExtra));
                }
            });
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed. Consider applying the 'await' operator to the result of the call.
        }

        /// <summary>
        /// Because this is async void, InitEssential does not wait for it and moves on to device
        /// registration while this check is pending. A non-blank user message means the service is
        /// unavailable: the message is shown and the app is then killed. A null response or a blank
        /// message lets start-up continue. Exceptions are logged only at debug level.
        /// </summary>
        private async void CompruebaDisponibilidadServicio()
        {
            try
            {
                var respuesta = await WSConfiguracion.EstaServicioAppDisponible();
                if (!string.IsNullOrWhiteSpace(respuesta?.MensajeUsuario))
                {
                    await UIManager.DisplayAlert(respuesta.MensajeUsuario, "", "Ok", "");
                    DeviceManager.KillApp();
                }
            }
            catch (Exception ex)
            {
                Debug.Logger.LogDebug("Excepción al comprobar la disponibilidad del servicio", ex, nameof(CompruebaDisponibilidadServicio));
            }
        }

        /// <summary>
        /// Callers get no task to await; the end of start-up is marked by IsInitialized, which is
        /// set on the main thread in the finally block.
        /// </summary>
        public async void Initialize()
        {
            try
            {
                Debug.Logger.LogInicio(nameof(Initialize));
                //Inicialización de los servicios que requieren un 100% de ejecución
                await InitEssential();

                //Inicialización de los servicios terciarios para que la aplicación empiece a responder lo antes posible
                InitExtra();
            }
            catch (Exception ex)
            {
                Debug.Logger.LogFatal("MenuPrincipalViewModel->Initialize. Excepcion durante las inicializaciones.", ex, nameof(Initialize));
            }
            finally
            {
                // The flags change on the main thread. Since InitExtra is not awaited, they can be
                // set before its work ends.
                Device.BeginInvokeOnMainThread(() =>
                {

                    IsBusy = false;
                    Extras.Inicio_FirstRun = false;
                    AppManager.Instance.IsInitialized = true;
                    AppManager.Instance.AppStart = false;
                });

                Debug.Logger.LogFin(nameof(Initialize));
            }
        }

        private async void GoToPage(string page)
        {
            // The busy check drops taps while start-up or another navigation is in progress.
            if (!IsBusy)
            {
                try
                {
                    IsBusy = true;
                    var pagina = Pagina.None;
                    switch (page)
                    {
                        case "Citas":
                            // Without a logged user, the appointments entry opens the choice of
                            // how to book instead.
                            pagina = (GestorUsuarios.HayUsuarioLogado) ? Pagina.CitasMisCitas : Pagina.CitasNoLogin;
                            break;
                        case "MiHistorial":
                            pagina = Pagina.MiHistorial;
                            break;
                        case "MiMedicacion":
                            pagina = Pagina.MiMedicacion;
                            break;
                        case "MisDocumentos":
                            pagina = Pagina.MisDocumentos;
                            break;
                        case "MiTurno":
                            pagina = Pagina.SalaDeEspera;
                            break;
                        case "PedirAmbulancia":
                            pagina = Pagina.PedirAmbulancia;
                            // With a saved ambulance request, its state is refreshed from the
                            // server and copied into the stored request. A state below Cerrada
                            // opens the status page; otherwise the request page opens.
                            var peticion = PreferencesManager.GetPeticionAmbulancia();
                            if (peticion != null)
                            {
                                //Comprobar si ya se ha registrado la petición.
                                var response = await _appManager.ServiceManager.GetAndUpdateEstadoPeticionAmbulancia(peticion.PeticionId, peticion.CentroId).ConfigureAwait(false);
                                if (response.Ok && response.PeticionAmbulancia != null)
                                {
                                    PreferencesManager.PeticionAmbulancia.EstadoPeticionAmbulanciaId = response.PeticionAmbulancia.EstadoPeticionAmbulanciaId;
                                    PreferencesManager.PeticionAmbulancia.NomEstadoPeticion = response.PeticionAmbulancia.NomEstadoPeticion;

                                    //Si ya está registrado y no ha finalizado, mostrar página de estado.
                                    if (PreferencesManager.PeticionAmbulancia.EstadoPeticionAmbulanciaId < (int)PeticionAmbulanciaEstado.Cerrada)
                                        pagina = Pagina.PedirAmbulanciaEstado;
                                }
                            }

                            break;
                        // Unknown keys leave Pagina.None, which is still passed to the navigator.
                        default:
                            break;
                    }

                    _appManager.Navigator.GoToPageWithDelay(pagina);
                }
                catch (Exception ex)
                {
                    Debug.Logger.LogFatal($"Excepcion fatal al cambiar de página. {nameof(GoToPage)}({page})", ex, nameof(GoToPage));
                }
                finally
                {
                    // The ambulance branch resumes with ConfigureAwait(false) and may be off the
                    // UI thread, so IsBusy is reset through the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                }
            }
        }
    }
}
