/*
 * Collects a start date and meal times for a medication schedule, saves them, then opens the
 * dose-taking page. The constructor wires the calculate command and builds the list of selectable
 * times; Initialize must then run to set default meal times, load the stored medication parameters
 * and clear IsBusy. When the command fires, IrCalcularDosis copies the selections into the shared
 * preferences object and the logged-in user, saves both preference kinds, and navigates.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using AppPacientes.Models.Enums;
using AppPacientes.Helpers;
using AppPacientes.Debug;
using DataContracts;
using System.Collections.ObjectModel;

namespace AppPacientes.Views
{
    public class MiMedicacionHorasViewModel : BaseViewModel
    {
        /// <summary>
        /// Set once in the constructor to run IrCalcularDosis.
        /// </summary>
        public ICommand OnCalcular { get; private set; }

        #region Propiedades Reactivas
        /// <summary>
        /// Loaded from the stored parameters in Initialize; when true, IrCalcularDosis also writes
        /// all three meal times to the user, otherwise only HoraDesde.
        /// </summary>
        private bool _isDesayunoComidaCena;
        public bool IsDesayunoComidaCena
        {
            get
            {
                return _isDesayunoComidaCena;
            }
            set
            {
                if (_isDesayunoComidaCena != value)
                {
                    _isDesayunoComidaCena = value;
                    OnPropertyChanged("IsDesayunoComidaCena");
                }
            }
        }

        /// <summary>
        /// The breakfast time also serves as the schedule's start time: IrCalcularDosis writes it
        /// to both the medication's HoraDesde and the user's HoraDesde.
        /// </summary>
        private DateTime _selectedDesayuno;
        public DateTime SelectedDesayuno
        {
            get
            {
                return _selectedDesayuno;
            }
            set
            {
                if (_selectedDesayuno != value)
                {
                    _selectedDesayuno = value;
                    OnPropertyChanged("SelectedDesayuno");
                }
            }
        }

        private DateTime _selectedComida;
        public DateTime SelectedComida
        {
            get
            {
                return _selectedComida;
            }
            set
            {
                if (_selectedComida != value)
                {
                    _selectedComida = value;
                    OnPropertyChanged("SelectedComida");
                }
            }
        }

        private DateTime _selectedCena;
        public DateTime SelectedCena
        {
            get
            {
                return _selectedCena;
            }
            set
            {
                if (_selectedCena != value)
                {
                    _selectedCena = value;
                    OnPropertyChanged("SelectedCena");
                }
            }
        }

        /// <summary>
        /// Defaults to today in Initialize and is replaced by the stored FechaDesde when that
        /// string parses.
        /// </summary>
        private DateTime _selectedDate;
        public DateTime SelectedDate
        {
            get
            {
                return _selectedDate;
            }
            set
            {
                if (_selectedDate != value)
                {
                    _selectedDate = value;
                    OnPropertyChanged("SelectedDate");
                }
            }
        }

        private bool _fechaDesdeExiste;
        public bool FechaDesdeExiste
        {
            get
            {
                return _fechaDesdeExiste;
            }
            set
            {
                if (_fechaDesdeExiste != value)
                {
                    _fechaDesdeExiste = value;
                    OnPropertyChanged("FechaDesdeExiste");
                }
            }
        }

        private ObservableCollection<DateTime> _listaHoras;
        /// <summary>
        /// Unlike the other properties, the setter raises the change notification even when the
        /// same collection is assigned again.
        /// </summary>
        public ObservableCollection<DateTime> ListaHoras
        {
            get => _listaHoras;
            set
            {
                _listaHoras = value;
                OnPropertyChanged("ListaHoras");
            }
        }
        #endregion
        public MiMedicacionHorasViewModel()
        {
            OnCalcular = new Command(IrCalcularDosis);

            // Stays true until Initialize finishes; nothing in the constructor clears it.
            IsBusy = true;
            FechaDesdeExiste = false;


            // Each pass adds two entries, at i:00 and i:30 on today's date, so i = 13 gives 13:00
            // and 13:30, for 48 half-hour times from 00:00 to 23:30.
            ListaHoras = new ObservableCollection<DateTime>();
            for (int i = 0; i < 24; i++)
            {

                DateTime newDateFull = new DateTime(DateTime.Today.Year,
                    DateTime.Today.Month,
                    DateTime.Today.Day,
                    i, 0, 0);
                ListaHoras.Add(newDateFull);
                newDateFull = new DateTime(DateTime.Today.Year,
                  DateTime.Today.Month,
                  DateTime.Today.Day,
                  i, 30, 0);
                ListaHoras.Add(newDateFull);
            }
        }

        public void Initialize()
        {
            SelectedDate = DateTime.Today;
            // The defaults are 08:00, 13:00 and 21:00. They are built from SelectedDate while it
            // still holds today, so they keep today's date even if a stored start date replaces
            // SelectedDate below.
            SelectedDesayuno = new DateTime(SelectedDate.Year,
                SelectedDate.Month,
                SelectedDate.Day,
                8, 0, 0);
            SelectedComida = new DateTime(SelectedDate.Year,
                SelectedDate.Month,
                SelectedDate.Day,
                13, 0, 0);
            SelectedCena = new DateTime(SelectedDate.Year,
                SelectedDate.Month,
                SelectedDate.Day,
                21, 0, 0);

            IsDesayunoComidaCena = PreferencesManager.MedicacionParametros.IsDesayunoComidaCena;
            // A prescription with a start date keeps it: the disabled picker shows it and
            // IrCalcularDosis writes it back unchanged.
            FechaDesdeExiste = PreferencesManager.MedicacionParametros.Medicacion.FechaDesde != null;
            if (FechaDesdeExiste)
                SelectedDate = Helper.StringToDateTime(PreferencesManager.MedicacionParametros.Medicacion.FechaDesde, "dd/MM/yyyy") ?? SelectedDate;

            IsBusy = false;
        }

        /// <summary>
        /// Async void because a command runs it; after a failure the catch logs it and clears
        /// IsBusy, and no page opens.
        /// </summary>
        private async void IrCalcularDosis()
        {
            try
            {
                IsBusy = true;
                PacienteDto userActual = GestorUsuarios.UsuarioLogado;
                MedicacionParametros medicacionParametrosActual = PreferencesManager.MedicacionParametros;
                medicacionParametrosActual.ActualizaRangoFechas = true;
                // The date is saved as dd/MM/yyyy, the same pattern Initialize parses, so a saved
                // start date reads back the same.
                medicacionParametrosActual.Medicacion.FechaDesde = Helper.DateToString(SelectedDate, "dd/MM/yyyy");

                // The escaped colon in "HH\\:mm" is a literal colon with a 24-hour hour, so 9:30
                // PM becomes "21:30".
                medicacionParametrosActual.Medicacion.HoraDesde = Helper.DateToString(SelectedDesayuno, "HH\\:mm");

                // HoraDesde is written on every run, whatever the value of IsDesayunoComidaCena.
                userActual.HoraDesde = Helper.DateToString(SelectedDesayuno, "HH\\:mm");

                if (IsDesayunoComidaCena)
                {
                    userActual.HoraDesayuno = Helper.DateToString(SelectedDesayuno, "HH\\:mm");
                    userActual.HoraComida = Helper.DateToString(SelectedComida, "HH\\:mm");
                    userActual.HoraCena = Helper.DateToString(SelectedCena, "HH\\:mm"); ;
                }

                // User data is saved first, then general preferences. Both awaits finish before
                // navigation begins.
                await PreferencesManager.SavePreference(TipoPreferencia.Usuarios, "IrCalcularDosis");
                await PreferencesManager.SavePreference(TipoPreferencia.Preferencias, "IrCalcularDosis");

                await AppManager.Instance.Navigator.GoToPage(Pagina.MiMedicacionTomas, false, true).ConfigureAwait(true);

                // IsBusy is cleared only after the navigation await completes.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString(), null, "IrCalcularDosis");
                IsBusy = false;
            }
        }
    }
}
