/*
 * Loads the patient's medicines from the service and prepares their date texts for display. When
 * one is picked, it stores the choice in PreferencesManager.MedicacionParametros for the next
 * page. Based on the posology and on whether the start date and meal hours are set, it then opens
 * the doses page, opens the hours page or only shows an alert for as-needed medicines.
 */
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    /// <summary>
    /// MiMedicacionViewModel
    /// </summary>
    public class MiMedicacionViewModel : BaseViewModel
    {
        public ICommand OnSelectedMedicacion { get; private set; }
        
        private List<MedicacionModel> _listaMedicacion;
        public List<MedicacionModel> ListaMedicacion { get { return _listaMedicacion; } set { _listaMedicacion = value; OnPropertyChanged("ListaMedicacion"); } }
        
        private bool _medicinasEncontradas;
        public bool MedicinasEncontradas { get { return _medicinasEncontradas; } set { _medicinasEncontradas = value; OnPropertyChanged("MedicinasEncontradas"); } }
        
        /// <summary>
        /// IsBusy starts true and MedicinasEncontradas false. Initialize, not the constructor,
        /// fills the list and clears IsBusy.
        /// </summary>
        public MiMedicacionViewModel()
        {
            IsBusy = true;
            MedicinasEncontradas = false;
            ListaMedicacion = new List<MedicacionModel>();
            OnSelectedMedicacion = new Command<MedicacionModel>(MuestraMedicacion);
        }
        /// <summary>
        /// Muestra la medication del usuario.
        /// <param name="medicacion">Medicacion</param>
        /// </summary>
        private async void MuestraMedicacion(MedicacionModel medicacion)
        {
            try
            {
                // A null selection returns at once and leaves IsBusy unchanged.
                if (medicacion == null) { return; }
                PreferencesManager.MedicacionParametros.Medicacion = medicacion;
                PreferencesManager.MedicacionParametros.IsDesayunoComidaCena = false;

                var usuarioLogado = GestorUsuarios.UsuarioLogado;
                switch (medicacion.PosologiaId)
                {
                    // As-needed posologies have no fixed times, so only an alert is shown and no
                    // page is opened.
                    case (int)Posologia.SoloSiPrecisa:
                    case (int)Posologia.SegunNecesidad:
                        await UIManager.DisplayAlert(AppResources.MiMedicacion_SoloSiPrecisa, "", "Ok", "");
                        break;
                    case (int)Posologia.Cena:
                    case (int)Posologia.Comida:
                    case (int)Posologia.Desayuno:
                    case (int)Posologia.DesayunoComidaCena:
                        // The flag is set for any of the four meal posologies, not only the
                        // three-meal one. Every other posology resets it to false.
                        PreferencesManager.MedicacionParametros.IsDesayunoComidaCena = true;
                        // These posologies need all three meal times, since the doses page builds
                        // dose times from them; an empty or null one sends the user to the hours page.
                        if (medicacion.GetFechaDesde() != DateTime.MinValue && !string.IsNullOrEmpty(usuarioLogado.HoraDesayuno)
                            && !string.IsNullOrEmpty(usuarioLogado.HoraComida) && !string.IsNullOrEmpty(usuarioLogado.HoraCena))
                        {
                            await _appManager.Navigator.GoToPage(Pagina.MiMedicacionTomas, false, false);
                        }
                        else
                        {
                            await _appManager.Navigator.GoToPage(Pagina.MiMedicacionHoras, false, false);
                        }
                        break;
                    default:
                        PreferencesManager.MedicacionParametros.IsDesayunoComidaCena = false;
                        // Every other posology needs the medicine's start date and time, which the
                        // doses page computes from.
                        if (medicacion.GetFechaDesde() != DateTime.MinValue)
                        {
                            await _appManager.Navigator.GoToPage(Pagina.MiMedicacionTomas, false, false);
                        }
                        else
                        {
                            await _appManager.Navigator.GoToPage(Pagina.MiMedicacionHoras, false, false);
                        }
                        break;
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepción al mostrar medicación", ex);
            }
        }
        /// <summary>
        /// Initialize
        /// </summary>
        public async void Initialize()
        {
            try
            {
                IsBusy = true;
                MedicinasEncontradas = false;

                ListaMedicacion = await _appManager.ServiceManager.GetMedicacion();
                if (ListaMedicacion.Count == 0)
                {
                    IsBusy = false;
                    return;
                }
                foreach (MedicacionModel med in ListaMedicacion)
                {
                    // Texts are built only for dates that are present. The start text becomes the
                    // date, " - " and the start hour.
                    if (med.FechaDesde != null)
                    {
                        med.FechaDesdeText = med.FechaDesde + " - " + med.HoraDesde;
                    }

                    if (med.FechaHasta != null)
                    {
                        med.FechaHastaText = med.FechaHasta + " - " + med.HoraHasta;
                    }
                    else
                    {
                        // With no end date, the end column shows the duration text instead.
                        med.FechaHastaText = med.GetDuracionText();
                    }
                }
                // This flag becomes true only when the list has at least one medicine.
                MedicinasEncontradas = true;
                IsBusy = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
                IsBusy = false;
            }
        }
    }
}
