/*
 * Builds the list of dose times for the medicine stored in PreferencesManager.MedicacionParametros
 * and lets the user add those doses to the phone calendar. The constructor starts an async
 * Initialize that creates the commands and fills ListaTomas through CalcularTomas. CalcularTomas
 * uses the patient's meal hours or the medicine's start hour, the posology and the duration to
 * compute the times. When the ActualizaRangoFechas flag is set, the first and last dose times are
 * sent to the server, and then every dose is offered for the calendar. Single doses go to the
 * calendar through OnRecordarTomaCommand, and all of them through OnInsertarTomasAgendaCommand;
 * both paths reach the calendar through InsertarTomaEnAgenda.
 */
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models.Enums;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    /// <summary>
    /// MiMedicacionTomasViewModel
    /// </summary>
    public class MiMedicacionTomasViewModel : BaseViewModel
    {
        /// <summary>
        /// One computed dose: the exact time, the text shown for it and the dose amount copied from
        /// the medicine.
        /// </summary>
        public class TomaBinding
        {
            /// <summary>
            /// This is the value sent to the server as a date range bound and used as the calendar
            /// event time.
            /// </summary>
            public DateTime FechaHora { get; set; } = DateTime.MinValue;
            /// <summary>
            /// Holds the weekday name, then ", ", then the time formatted as "dd/MM/yyyy HH:mm".
            /// </summary>
            public string FechaHoraText { get; set; } = string.Empty;
            public string Dosis { get; set; } = string.Empty;
        }

        public ICommand OnRecordarTomaCommand { get; private set; }
        public ICommand OnInsertarTomasAgendaCommand { get; private set; }
        /// <summary>
        /// CalcularTomas adds to the existing collection and never replaces it, so the view is
        /// updated on each Add rather than through this setter.
        /// </summary>
        public ObservableCollection<TomaBinding> ListaTomas { get { return _listaTomas; } set { _listaTomas = value; OnPropertyChanged("ListaTomas"); } }
        private ObservableCollection<TomaBinding> _listaTomas = new ObservableCollection<TomaBinding>();

        private string _nombreMedicamento;
        public string NombreMedicamento { get { return _nombreMedicamento; } set { _nombreMedicamento = value; OnPropertyChanged("NombreMedicamento"); } }

        public MiMedicacionTomasViewModel()
        {
            Initialize();
        }
        /// <summary>
        /// Runs as async void from the constructor, so the view model is returned before the doses
        /// exist. Any exception is only logged.
        /// </summary>
        private async void Initialize()
        {
            try
            {
                // The commands are created before the first await, so they are already set when
                // the constructor returns.
                OnRecordarTomaCommand = new Command<TomaBinding>(RecordarToma);
                OnInsertarTomasAgendaCommand = new Command(InsertarTomasEnAgenda);

                NombreMedicamento = PreferencesManager.MedicacionParametros.Medicacion.NomMedicamento;

                // The doses must be fully built before this point, because the server update below
                // reads the first and last entries of ListaTomas.
                await CalcularTomas();
                if (PreferencesManager.MedicacionParametros.ActualizaRangoFechas)
                {
                    // The flag is cleared before the request is sent, so the range is pushed once
                    // even if the request fails.
                    PreferencesManager.MedicacionParametros.ActualizaRangoFechas = false;
                    bool corecto = false;
                    // With an empty list the dose calculation has already shown its error and gone
                    // back, so nothing is sent and no second alert follows.
                    if (ListaTomas.Count > 0)
                    {
                        // Because doses are added in time order, index 0 is the earliest dose and
                        // the last index is the latest.
                        corecto = await AppManager.Instance.ServiceManager.ActualizarFechasMedicacion(ListaTomas[0].FechaHora, ListaTomas[ListaTomas.Count - 1].FechaHora);
                    }
                    else
                    {
                        return;
                    }
                    // A failed update shows an error and leaves for the MiMedicacion page without
                    // touching the calendar.
                    if (!corecto)
                    {
                        await UIManager.DisplayAlert(AppResources.ErrorPeticion, "", "Ok", "");
                        await Navigator.GoBackToPage(Pagina.MiMedicacion);
                        return;
                    }
                    // After a successful update the user is offered to add every dose. That method
                    // asks for its own confirmation, so the user can still decline.
                    InsertarTomasEnAgenda();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
        }
        /// <summary>
        /// Avisa de la recordatorio de la toma.
        /// </summary>
        private async void RecordarToma(TomaBinding toma)
        {
            try
            {
                bool acepta = await UIManager.DisplayConfirmacion(AppResources.Recordatorio_Confirmacion, "");
                if (!acepta) { return; }

                var result = await InsertarTomaEnAgenda(toma);
                if (result)
                {
                    await UIManager.DisplayAlert(AppResources.Calendar_ConfirmacionEvento, "", "Ok", "");
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
        }
        /// <summary>
        /// Inserta en la agenda del telefono la toma.
        /// </summary>
        private async Task<bool> InsertarTomaEnAgenda(TomaBinding toma)
        {
            try
            {
                string title = NombreMedicamento + ", " + toma.Dosis;
                return await AppManager.Instance.Calendar.CrearEvento(title, title, toma.FechaHora, 5, 60, string.Empty);
            }
            catch (Exception ex)
            {
                Logger.LogError("Excepcion al insertar la toma en la agenda del telefono: " + ex);
                return false;
            }
        }
        /// <summary>
        /// Inserta en la agenda del telefono todas las tomas.
        /// </summary>
        private async void InsertarTomasEnAgenda()
        {
            try
            {
                bool acepta = await UIManager.DisplayConfirmacion(AppResources.MiMedicacionTomas_InsertarTomasCalendario, "");
                if (!acepta) { return; }

                IsBusy = true;
                bool resultado = true;
                bool resultadoTotal = true;

                bool calendarPermisoConcedido = await PermissionManager.CheckPermission(Permiso.Calendar);
                if (!calendarPermisoConcedido)
                {
                    calendarPermisoConcedido = await PermissionManager.RequestPermission(Permiso.Calendar);
                }
                if (calendarPermisoConcedido)
                {
                    // Because resultado is part of the loop condition, the loop stops at the first
                    // failed insert. Doses before it stay in the calendar and the ones after it
                    // are skipped.
                    for (int i = 0; i < ListaTomas.Count && resultado; i++)
                    {
                        resultado = await InsertarTomaEnAgenda(ListaTomas[i]);
                        if (!resultado)
                        {
                            resultadoTotal = resultado;
                        }
                    }
                    // The success alert appears only if every insert worked. A partial failure
                    // ends silently.
                    if (resultadoTotal)
                    {
                        await UIManager.DisplayAlert(AppResources.MiMedicacionTomas_CalendarioCorrecto, "", "Ok", "");
                    }
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
        }
        /// <summary>
        /// Avisa que se produjo un error al calcular tomas
        /// </summary>
        private async void DisplayError()
        {
            try
            {
                await UIManager.DisplayAlert(AppResources.MiMedicacionTomas_ErrorTomas, "", "Ok", "");
                await Navigator.GoBackToPage(Pagina.MiMedicacion);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
        }
        /// <summary>
        /// Calcula las medicaciones
        /// </summary>
        private async Task CalcularTomas()
        {
            try
            {
                DataContracts.PacienteDto usuarioLogado = GestorUsuarios.UsuarioLogado;
                MedicacionParametros medicacionParametros = PreferencesManager.MedicacionParametros;

                DateTime fechaDesde = medicacionParametros.Medicacion.GetFechaDesde();
                // GetFechaDesde returns DateTime.MinValue when there is no usable start date, so
                // that value counts as an error.
                if (fechaDesde == DateTime.MinValue)
                {
                    DisplayError();
                    return;
                }
                string horaDesde = medicacionParametros.Medicacion.HoraDesde;
                // For meal posologies the medicine's own start hour is replaced by the patient's
                // meal hour. The three-meal posology starts at breakfast.
                switch (medicacionParametros.Medicacion.PosologiaId)
                {
                    case (int)Posologia.Desayuno:
                    case (int)Posologia.DesayunoComidaCena:
                        horaDesde = usuarioLogado.HoraDesayuno;
                        break;
                    case (int)Posologia.Comida:
                        horaDesde = usuarioLogado.HoraComida;
                        break;
                    case (int)Posologia.Cena:
                        horaDesde = usuarioLogado.HoraCena;
                        break;
                }

                // The hour must be in "hh:mm" form. A null result from the parse ends the
                // calculation with an error.
                TimeSpan? horaDesdeTime = Helper.StringToTimeSpan(horaDesde, "hh\\:mm");
                if (horaDesdeTime == null)
                {
                    DisplayError();
                    return;
                }
                DateTime fechaDesdePlus = fechaDesde.Date.Add(horaDesdeTime.Value);

                DateTime fechaHasta = fechaDesdePlus;
                // The end is exclusive and is counted from the first dose. For example, with a
                // 2-day duration starting on day 1 at 08:00, the end is day 3 at 08:00. Any other
                // DuracionTipo leaves the end equal to the start, so only the first pass of the
                // loop runs.
                switch (medicacionParametros.Medicacion.DuracionTipo)
                {
                    case (int)Duracion.Dia:
                        fechaHasta = fechaHasta.AddDays(medicacionParametros.Medicacion.Duracion);
                        break;
                    case (int)Duracion.Semana:
                        fechaHasta = fechaHasta.AddDays(medicacionParametros.Medicacion.Duracion * 7);
                        break;
                    case (int)Duracion.Mes:
                        fechaHasta = fechaHasta.AddMonths(medicacionParametros.Medicacion.Duracion);
                        break;
                }

                if (fechaDesdePlus == DateTime.MinValue)
                {
                    fechaDesdePlus = DateTime.Today;
                }
                // A null result from the helper is treated as an error, like the earlier checks.
                DateTime? fechaHoraInicio = Helper.CreateNewDateAndTime(fechaDesdePlus, horaDesdeTime.Value);
                if (fechaHoraInicio == null)
                {
                    DisplayError();
                    return;
                }
                DateTime fechaInicioParte = fechaHoraInicio.Value;

                // Each pass adds breakfast, lunch and dinner on the same date and then moves one
                // day. For a 2-day duration the passes run on days 1 and 2, giving 6 doses.
                if (medicacionParametros.Medicacion.PosologiaId == (int)Posologia.DesayunoComidaCena)
                {
                    // ParseExact throws on a malformed or null meal hour. The catch at the end
                    // handles that by logging, alerting and going back.
                    TimeSpan? horaComidaDesdeTime = TimeSpan.ParseExact(usuarioLogado.HoraComida, "hh\\:mm", CultureInfo.InvariantCulture);
                    TimeSpan? horaCenaDesdeTime = TimeSpan.ParseExact(usuarioLogado.HoraCena, "hh\\:mm", CultureInfo.InvariantCulture);

                    do
                    {
                        DateTime fechaInicio = fechaInicioParte;
                        DateTime fechaComida = fechaInicioParte.Date.Add(horaComidaDesdeTime.Value);
                        DateTime fechaCena = fechaInicioParte.Date.Add(horaCenaDesdeTime.Value);

                        string fechaInicioConvertido = Helper.DateToDayOfTheWeek(fechaInicio) + ", " + Helper.DateToString(fechaInicio, "dd/MM/yyyy HH:mm");
                        string fechaComidaConvertido = Helper.DateToDayOfTheWeek(fechaComida) + ", " + Helper.DateToString(fechaComida, "dd/MM/yyyy HH:mm");
                        string fechaCenaConvertido = Helper.DateToDayOfTheWeek(fechaCena) + ", " + Helper.DateToString(fechaCena, "dd/MM/yyyy HH:mm");

                        ListaTomas.Add(new TomaBinding
                        {
                            FechaHora = fechaInicio,
                            FechaHoraText = fechaInicioConvertido,
                            Dosis = medicacionParametros.Medicacion.Dosis
                        });
                        ListaTomas.Add(new TomaBinding
                        {
                            FechaHora = fechaComida,
                            FechaHoraText = fechaComidaConvertido,
                            Dosis = medicacionParametros.Medicacion.Dosis
                        });
                        ListaTomas.Add(new TomaBinding
                        {
                            FechaHora = fechaCena,
                            FechaHoraText = fechaCenaConvertido,
                            Dosis = medicacionParametros.Medicacion.Dosis
                        });

                        // The next pass keeps the breakfast time and moves only the date, so the
                        // loop ends once that time reaches fechaHasta.
                        fechaInicioParte = fechaInicioParte.AddDays(1);
                    }
                    while (DateTime.Compare(fechaInicioParte, fechaHasta) < 0);
                }
                else
                {
                    // Doses are spaced by a fixed number of hours. For example, every 8 hours from
                    // day 1 at 08:00 for 2 days gives 08:00 and 16:00 on day 1, 00:00, 08:00 and
                    // 16:00 on day 2, and 00:00 on day 3: 6 doses, all before day 3 at 08:00.
                    int periodicidad = ObtenerPeriodicidad(medicacionParametros.Medicacion.PosologiaId);
                    do
                    {
                        string fechaConvertido = Helper.DateToDayOfTheWeek(fechaInicioParte) + ", " + Helper.DateToString(fechaInicioParte, "dd/MM/yyyy HH:mm");

                        ListaTomas.Add(new TomaBinding
                        {
                            FechaHora = fechaInicioParte,
                            FechaHoraText = fechaConvertido,
                            Dosis = medicacionParametros.Medicacion.Dosis
                        });

                        fechaInicioParte = fechaInicioParte.AddHours(periodicidad);
                    }
                    while (DateTime.Compare(fechaInicioParte, fechaHasta) < 0);
                }
            }
            catch (Exception ex)
            {
                // On an exception some doses may already be in ListaTomas. The user is sent back
                // one page with Navigator.GoBack, not to MiMedicacion as in DisplayError.
                Logger.LogError("Excepcion al calcular tomas: " + ex);
                await UIManager.DisplayAlert(AppResources.ErrorPeticion, "", "Ok", "");
                Navigator.GoBack();
            }
        }
        /// <summary>
        /// Obtiene la periodicidad de las medicaciones
        /// </summary>
        private int ObtenerPeriodicidad(int posologiaId)
        {
            // Any id not listed keeps 9999 hours. The do-while then adds the first dose, and the
            // next one is 9999 hours later.
            int periodicidad = 9999;
            switch (posologiaId)
            {
                case (int)Posologia.Cena:
                case (int)Posologia.Comida:
                case (int)Posologia.Cada24Horas:
                case (int)Posologia.Desayuno:
                case (int)Posologia.DesayunoComidaCena:
                    periodicidad = 24;
                    break;
                case (int)Posologia.Cada12Horas:
                    periodicidad = 12;
                    break;
                case (int)Posologia.Cada6Horas:
                    periodicidad = 6;
                    break;
                case (int)Posologia.Cada4Horas:
                    periodicidad = 4;
                    break;
                case (int)Posologia.Cada48Horas:
                    periodicidad = 48;
                    break;
                case (int)Posologia.Cada8Horas:
                    periodicidad = 8;
                    break;
                case (int)Posologia.Cada1Horas:
                    periodicidad = 1;
                    break;
            }
            return periodicidad;
        }
    }
}
