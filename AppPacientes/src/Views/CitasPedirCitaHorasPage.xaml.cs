using AppPacientes.CustomRenderers;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models.Enums;
using DataContracts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CitasPedirCitaHorasPage : ExtendedContentPage
    {
        public CitasPedirCitaHorasPage()
        {
            InitializeComponent();
            // The XAML binds straight to the page's own properties, and each tapped card reaches
            // OnSelectedHueco through the list's BindingContext. That is why the context is the
            // page itself.
            BindingContext = this;
        }

        // Props

        DateTime _fechaSeleccionada;
        public DateTime FechaSeleccionada
        {
            get { return _fechaSeleccionada; }
            set
            {
                _fechaSeleccionada = value;
                OnPropertyChanged(nameof(FechaSeleccionada));
            }
        }

        ObservableCollection<HuecoCitaDto> _listaHuecos;
        public ObservableCollection<HuecoCitaDto> ListaHuecos
        {
            get { return _listaHuecos; }
            set
            {
                _listaHuecos = value;
                OnPropertyChanged(nameof(ListaHuecos));
            }
        }

        /// <summary>
        /// Assigned in OnAppearing on the main thread, so the command exists only after the page
        /// has appeared.
        /// </summary>
        public ICommand OnSelectedHueco { get; private set; }

        // Eventos

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Hay que realizar aquí la carga de datos una vez se haya realizado la transición de página.
            // Si se realiza antes, la página se queda bloqueada por la llamada al servicio  ademas de
            // mostrarse algún dialogo de usuario.
            Device.BeginInvokeOnMainThread(() =>
                {
                    // Inicializamos los datos.
                    OnSelectedHueco = new Command<HuecoCitaDto>(SeleccionarHueco);
                    // The date shown is copied from the booking data. CargarHuecosHoras later
                    // writes back the date it actually queried.
                    FechaSeleccionada = PreferencesManager.CitaDatos.FechaSeleccionada;
                    ListaHuecos = new ObservableCollection<HuecoCitaDto>();
                });

            // Llamamos al delayed.
            OnAppearingDelayed(CargarHuecosHoras, 100);
        }


        /// <summary>
        /// async void, so callers cannot await or observe failures. Every exception is logged here
        /// and IsBusy is reset on the main thread.
        /// </summary>
        async void SeleccionarHueco(HuecoCitaDto hueco)
        {
            try
            {
                // Indicamos que estamos cargando en inicio de la función. El finally se encarga de poner a false la propiedad
                // en caso de que algo vaya mal. En caso de que todo vaya bien al navegar desaparece la página y la propiedad termina en true.
                IsBusy = true;

                // Antes de nada establecemos el tipo de consulta del recurso si el hueco lo tiene asignado.
                if (hueco.Recurso != null)
                    hueco.Recurso.RecursoTipoConsultaAtiendeId = PreferencesManager.CitaDatos.CitaParametros.Condicion?.RecursoTipoConsultaAtiendeId ?? 0;

                // Asignamos lo seleccionado.
                PreferencesManager.CitaDatos.CitaParametros.HuecoCita = hueco;

                // Anulamos la lista de huecos seleccionados como seleccionables porque en reservar hueco mandaremos el hueco exacto seleccionado.
                PreferencesManager.CitaDatos.CitaParametros.HuecosLibres = null;

                // Comprobamos el tipo de alta del paciente
                if (PreferencesManager.CitaDatos.CitaParametros.Paciente != null)
                {
                    // Navegamos a la página de Detalle cita, el usuario ya tiene cuenta y el objeto Paciente esta asignado a CitaDatos.
                    await _appManager.Navigator.GoToPage(Pagina.CitasDetalleCita, finishCurrent: false);
                    // The finally block still runs on this return, so IsBusy is reset on this path
                    // too.
                    return;
                }

                // Reservamos el hueco solicitado.
                List<HuecoCitaDto> listHuecosReservar = new List<HuecoCitaDto> { hueco };
                // Value throws when the centre has no connection id. The catch below logs it and
                // no reservation is sent.
                ReservarHuecosDto huecosReservados = new ReservarHuecosDto()
                {
                    CentroBDId = PreferencesManager.CitaDatos.CitaParametros.Centro.CentroConexionId.Value,
                    ListaHuecos = listHuecosReservar.ToArray(),
                };

                // Only a reservation the server made goes on to sign-up; otherwise its message (or a
                // generic one) is shown and the user stays on the hours to pick another.
                RespuestaAppDto respuestaReservar = await WebServices.WSCitas.ReservarHuecoCita(huecosReservados);
                if (respuestaReservar == null || !respuestaReservar.Ok)
                {
                    await UIManager.DisplayAlert(string.IsNullOrWhiteSpace(respuestaReservar?.MensajeUsuario) ? AppResources.ErrorPeticion : respuestaReservar.MensajeUsuario);
                    return;
                }

                // Guardamos los huecos reservados
                PreferencesManager.CitaDatos.HuecosReservados = huecosReservados;

                // Indicamos que venimos del proceso de reservar hueco. Al navegar a login de usuario y que se de de alta,
                // se vera que el procedimiento a seguir es diferente, preguntando si se desea hacer el checkin al actualizar
                // la información del paciente en la nube.
                Extras.Login_TipoAlta = TipoAltaPaciente.AltaPacienteCita;
                Extras.MensajeReservaHueco = respuestaReservar?.MensajeUsuario;

                // Ya solo queda navegar a login
                await _appManager.Navigator.GoToPage(Pagina.LoginAltaUsuario, finishCurrent: false);
                
                // Al entrar al login ya no necesitamos esto.
                huecosReservados = null;
            }
            catch (Exception ex)
            {
                // The null-conditional keeps the log call itself from throwing when no slot was
                // passed.
                Logger.LogFatal("Excepcion fatal al obtener información para el hueco: " + hueco?.HuecoId, ex);
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            }
        }

        async void CargarHuecosHoras()
        {
            // Without booking parameters there is nothing to query, so the page returns before
            // showing the busy state.
            if (PreferencesManager.CitaDatos?.CitaParametros == null)
            {
                Navigator.GoBack();
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // Indicamos que estamos cargando en inicio de la función. El finally se encarga de poner a false la propiedad
                // en caso de que algo vaya mal. En caso de que todo vaya bien al navegar desaparece la página y la propiedad termina en true.
                IsBusy = true;
            });

            //Variables locales
            List<HuecoCitaDto> huecosFiltrados = new List<HuecoCitaDto>();
            // Seeded from the displayed date so that the finally block has a date to restore even
            // if reading the preferences throws.
            DateTime fechaDeCita = FechaSeleccionada;
            string mensajeUsuario = null;

            try
            {
                // Lo primero que se hace es liberar los huecos reservados.
                await GestorCitas.LiberarHuecosReservados();

                // Carga inicial de datos
                fechaDeCita = PreferencesManager.CitaDatos.FechaSeleccionada;
                DebugInfo.AddStep($"Fecha seleccionada: {PreferencesManager.CitaDatos?.FechaSeleccionada}", nameof(CargarHuecosHoras));

                // Buscamos huecos del día exacto de la seleccionada
                var fechaInicio = new DateTime(fechaDeCita.Year, fechaDeCita.Month, fechaDeCita.Day, 0, 0, 0);
                // Covers the selected day from 00:00:00 to 23:59:00. A slot at 23:59:30 falls
                // outside this range.
                var fechaFin = new DateTime(fechaDeCita.Year, fechaDeCita.Month, fechaDeCita.Day, 23, 59, 0);

                DebugInfo.AddStep($"Buscamos huecos desde fechaInicio: {fechaInicio} hasta fechaFin: {fechaFin}", nameof(CargarHuecosHoras));

                var param = PreferencesManager.CitaDatos.CitaParametros;
                param.FechaHuecosDesde = fechaInicio;
                param.FechaHuecosHasta = fechaFin;
                // Cleared so the request does not carry slots from a previous search.
                param.HuecosLibres = null;

                DebugInfo.AddStep("Llamada a ObtenerHuecosRangoFechas con los parámetros " + JsonParser.Serialize(param), nameof(CargarHuecosHoras));
                var respuesta = await WebServices.WSCitas.ObtenerHuecosRangoFechas(param);
                DebugInfo.AddStep("Datos de respuesta obtenidos: " + respuesta?.DatosRespuesta, nameof(CargarHuecosHoras));

                // Guardamos el mensaje al usuario, se lo indicaremos en el bloqueo _finally  cuando no se obtengan huecos
                mensajeUsuario = respuesta?.MensajeUsuario;

                // Si la operación ha terminado correctamente        
                if (respuesta != null && respuesta.Ok)
                {
                    // The whole parameter object is replaced by the server's copy. HoraDesde,
                    // HoraHasta and HuecosLibres are read from that copy from here on.
                    PreferencesManager.CitaDatos.CitaParametros = JsonParser.Deserialize<CitaParametrosDto>(respuesta.DatosRespuesta);
                    param = PreferencesManager.CitaDatos.CitaParametros;
                    List<HuecoCitaDto> huecos = param.HuecosLibres?.ToList();

                    if (huecos != null && huecos.Count > 0)
                    {
                        DebugInfo.AddStep($"Se han encontrado {huecos.Count} huecos", nameof(CargarHuecosHoras));

                        // Descartamos huecos de las horas seleccionadas a las que no tiene acceso el paciente
                        huecosFiltrados = huecos.Where(h => TimeSpan.Compare(h.Hora, param.HoraDesde) >= 0 && TimeSpan.Compare(h.Hora, param.HoraHasta) < 0).ToList();

                        // Descartamos los huecos de los médicos que no estén en la lista obtenida del usuario web.
                        var medicos = PreferencesManager.CitaDatos.RecursoLista;
                        // With no doctor list, the hour-filtered slots are kept as they are and no
                        // Recurso is attached to them.
                        if (medicos != null && medicos.Any())
                        {
                            DebugInfo.AddStep($"Tenemos {medicos.Count} médicos. Eliminamos los huecos de los médicos que no estén en la lista.", nameof(CargarHuecosHoras));

                            // Filtramos los huecos obtenidos que estén en la lista de médicos. Esto se hace para evitar que un médico que no haya terminado de cumplimentar la agenda aparezca
                            huecosFiltrados = huecosFiltrados.Where(h => medicos.Any(m => h.RecursoId != 0 && m.RecursoId == h.RecursoId)).ToList();

                            // Pintamos el médico en cada hueco
                            DebugInfo.AddStep("Completamos la información de cada hueco con el médico correspondiente", nameof(CargarHuecosHoras));
                            foreach (var hueco in huecosFiltrados)
                            {
                                // Slots whose date differs from the selected day stay in the list
                                // but get no doctor attached.
                                if (hueco.Fecha.Date != fechaDeCita.Date) continue;

                                // Null when no doctor matches. The card's doctor label is bound
                                // through NullToVisibleConverter and hides in that case.
                                hueco.Recurso = medicos?.FirstOrDefault(m => m.RecursoId == hueco.RecursoId);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepcion al obtener huecos de cita.", ex);
                IsBusy = false;
            }
            finally
            {
                // Final de la operación, aquí cpmprobamos el resultado de la recogida de los posibles huecos.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        DebugInfo.AddStep("Actualizamos la vista con los huecos encontrados", nameof(CargarHuecosHoras));

                        // Si no hemos encontrado huecos mostrar listView vacio y un mensaje de que no se ha encontrado ningún hueco.
                        if (huecosFiltrados is null) huecosFiltrados = new List<HuecoCitaDto>();

                        // Seteamos las propiedades
                        ListaHuecos = new ObservableCollection<HuecoCitaDto>(huecosFiltrados);
                        // Runs on success and on failure, so the header always shows the date that
                        // was searched.
                        FechaSeleccionada = fechaDeCita;

                        // Salimos del estado de página ocupada antes de mostrar la alerta, de lo contrario el script de cargando siempre esta por encima de la alerta.
                        IsBusy = false;

                        // An empty result covers all of these cases: no slots, a failed response
                        // or an exception. The user is told and the page goes back.
                        if (!huecosFiltrados.Any())
                        {
                            DebugInfo.AddStep("No se han obtenido huecos, se lo indicamos al usuario y volvemos atrás", nameof(CargarHuecosHoras));

                            // Indicamos al usuario y navegamos atrás. El mensaje lo obtenemos del servicio. Sino tenemos mensaje mostramos uno genérico.
                            mensajeUsuario = string.IsNullOrWhiteSpace(mensajeUsuario) ? AppResources.Citas_NoHuecos : mensajeUsuario;
                            // ConfigureAwait(true) keeps the continuation on the main thread, so
                            // the navigation that follows runs on the UI thread.
                            await UIManager.DisplayAlert(mensajeUsuario).ConfigureAwait(true);
                            Navigator.GoBack();
                        }
                    }
                    catch (Exception ex)
                    {

                        Logger.LogFatal(ex);
                    }
                });
            }
        }

        private void ExtendedViewCell_Tapped(object sender, EventArgs e)
        {
            // Cuando el usario selecciona un item del listView está función es llamada.
            // Se obtiene el item seleccionado y se realizan todos los pasos para buscar información 
            // asociada en CitaDatos. La última vista es la de Detalle para confirmar la cita o anularla o mirar los huecos en
            // detalle que se están pretendiendo reservar.

            if (sender is ExtendedViewCell eVc)
            {
                // Cells bound to anything other than a HuecoCitaDto are ignored.
                if (eVc.BindingContext is HuecoCitaDto hueco)
                {
                    SeleccionarHueco(hueco);
                }
            }
        }
    }
}
