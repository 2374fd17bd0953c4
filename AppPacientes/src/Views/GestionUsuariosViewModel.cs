/*
 * Backs a screen that lists the stored patient users and lets the person add a user, log in as
 * one, or delete one. Initialize takes a snapshot of GestorUsuarios.Usuarios, clears the selection
 * and, when Extras.Login_MostrarMensajeLogin is set, shows a login-required alert on the main
 * thread. The three commands call NuevoUsuario, CargarUsuario and EliminarUsuario. These set flags
 * in Extras and PreferencesManager before moving to the login page or home. Changes that touch
 * bound UI state are sent to the main thread, because some awaits use ConfigureAwait(false) and
 * may resume on another thread.
 */
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using DataContracts;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    public class GestionUsuariosViewModel : BaseViewModel
    {
        #region Propiedades

        /// <summary>
        /// The list is replaced as a whole rather than edited in place, so the view refreshes
        /// through the ListaUsuarios change notification.
        /// </summary>
        private ObservableCollection<PacienteDto> _listaUsuarios;
        private PacienteDto _selectedUsuario;

        public ICommand OnNuevoUsuario { get; private set; }
        public ICommand OnCargarUsuario { get; private set; }
        public ICommand OnEliminarUsuario { get; private set; }
        #endregion

        #region Constructor
        public GestionUsuariosViewModel()
        {
            //Inicializar comandos
            OnNuevoUsuario = new Command(NuevoUsuario);
            // The tapped patient arrives as the command parameter. A null parameter makes both
            // handlers do nothing.
            OnCargarUsuario = new Command<PacienteDto>(CargarUsuario);
            OnEliminarUsuario = new Command<PacienteDto>(EliminarUsuario);
        }
        #endregion

        #region Metodos Publicos
        public void Initialize()
        {
            // This is a copy taken now. Later changes to GestorUsuarios.Usuarios only appear after
            // Initialize runs again or a deletion rebuilds the list.
            ListaUsuarios = new ObservableCollection<PacienteDto>(GestorUsuarios.Usuarios);
            SelectedUsuario = null;

            if(Extras.Login_MostrarMensajeLogin)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    //Pintar mensaje login
                    await UIManager.DisplayAlert(AppResources.Login_MensajeNecesarioAcceder).ConfigureAwait(true);
                    // The flag is cleared only after the alert is dismissed, so the message is
                    // shown once per request.
                    Extras.Login_MostrarMensajeLogin = false;
                });
            }
        }
        #endregion

        #region Propiedades y Eventos

        public ObservableCollection<PacienteDto> ListaUsuarios
        {
            get { return _listaUsuarios; }
            set
            {
                _listaUsuarios = value;

                OnPropertyChanged(nameof(ListaUsuarios));
            }
        }

        public PacienteDto SelectedUsuario
        {
            get { return _selectedUsuario; }
            set
            {
                // Assigning the same item again raises no PropertyChanged.
                if (_selectedUsuario != value)
                {
                    _selectedUsuario = value;
                    OnPropertyChanged(nameof(SelectedUsuario));
                }
            }
        }
        #endregion

        #region Comandos y Eventos
        
        /// <summary>
        /// The method is async void so it can back a Command. Nothing awaits it, so every exception
        /// has to be caught here.
        /// </summary>
        private async void NuevoUsuario()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() => { IsBusy = true; });
                Extras.Login_InicioAutomatico = false;

                PreferencesManager.Preferences.NuevoUsuario = true;
                // Automatic login is switched off and the NuevoUsuario preference is saved, both
                // before navigation starts.
                await PreferencesManager.SavePreference(TipoPreferencia.Preferencias, nameof(PreferencesManager.Preferences.NuevoUsuario)).ConfigureAwait(false);

                _appManager.Navigator.GoToPageWithDelay(Pagina.Login, false, true, 20);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
        }

        private async void CargarUsuario(PacienteDto usuario)
        {
            try
            {
                if (usuario != null)
                {
                    UIManager.StartCargando();

                    // Login uses the chosen user's stored PacienteId and Clave. StartCargando is
                    // matched by StopCargando, either in the callback's finally or in the outer
                    // catch.
                    RespuestaAppDto respuestaLogin = await GestorUsuarios.IniciarSesion(usuario.PacienteId, null, usuario.Clave, false);

                    // The response is handled on the main thread because it shows UI and
                    // navigates. Exceptions in this callback never reach the outer catch, so it
                    // has its own try and finally.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            //Error Login
                            if (!respuestaLogin.Ok && !string.IsNullOrWhiteSpace(respuestaLogin.MensajeUsuario))
                            {
                                //Mostramos el mensaje del server
                                UIManager.DisplayBubble(respuestaLogin.MensajeUsuario);

                                // A failed login that carries a server message still sets the user
                                // as logged in and reopens the login page with automatic start. A
                                // failure with no message matches neither branch and only stops
                                // the loader.
                                GestorUsuarios.UsuarioLogado = usuario;
                                //Navegar al login pero con inicio automático
                                Extras.Login_InicioAutomatico = true;
                                await _appManager.Navigator.GoToPage(Pagina.Login, false, true);
                            }

                            //Login OK
                            if (respuestaLogin.Ok)
                            {
                                //Si nos tenemos que redirigir (desde un push)
                                if (Extras.Login_PaginaRedireccion != Pagina.None)
                                {
                                    // A pending redirect page takes priority over going home.
                                    await _appManager.Navigator.GoToPage(Extras.Login_PaginaRedireccion, false, true).ConfigureAwait(true);
                                }
                                else
                                {
                                    await Navigator.GoHome();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError("Error al gestionar respuesta de login", ex);
                        }
                        finally
                        {
                            UIManager.StopCargando();
                        }

                    });

                }
            }
            catch (Exception ex)
            {
                // This is reached only if something throws before the callback is queued, for
                // example IniciarSesion, so the loader is stopped here instead.
                Logger.LogError(ex.ToString());
                UIManager.StopCargando();
            }
        }

        private async void EliminarUsuario(PacienteDto usuario)
        {
            try
            {
                if (usuario != null)
                {
                    // Nothing is changed unless the user confirms.
                    bool confirmado = await UIManager.DisplayConfirmacion(AppResources.GestionUsuarios_EliminarConfirmacion).ConfigureAwait(true);

                    if (!confirmado)
                        return;

                    Device.BeginInvokeOnMainThread(() => { IsBusy = true; });

                    // If PacienteId has no value, .Value throws InvalidOperationException. The
                    // catch logs it and finally clears IsBusy.
                    bool eliminado = await GestorUsuarios.DeleteUsuario(usuario.PacienteId.Value);

                    if (!eliminado)
                    {
                        await UIManager.DisplayAlert(AppResources.GestionUsuarios_EliminarError).ConfigureAwait(true);
                        // Returning early still runs finally, so IsBusy is reset.
                        return;
                    }

                    //Actualizar lista
                    ListaUsuarios = new ObservableCollection<PacienteDto>(GestorUsuarios.Usuarios);

                    //Desvinculamos el dispositivo del paciente eliminado
                    await _appManager.ServiceManager.DesvincularDispositivoPaciente(usuario.PacienteId.Value, usuario.CentroId).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
            finally
            {
                // This runs on every path, including a declined confirmation, where IsBusy was
                // never set to true.
                Device.BeginInvokeOnMainThread(() => { IsBusy = false; });
            }
        }
        #endregion

    }
}
