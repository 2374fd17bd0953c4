/*
 * Loads the centres to offer from the service manager, keeps only those with a non-blank phone,
 * wraps each for binding and sets NoCentros when none remain; the page's command then calls the
 * one tapped. EsEmergencia, fixed when the view model is created, picks both the title and the
 * service call. Initialize must run after construction; it keeps IsBusy true for the load and
 * turns any failure into the empty state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    /// <summary>
    /// Centres with their phone numbers: the emergency ones when Extras.Contacto_Emergencias is
    /// true, the patient's associated centres otherwise. A centre chosen is called.
    /// </summary>
    public class ListaCentrosUrgenciasViewModel : BaseViewModel
    {
        private List<ContactoViewModel.CentroBinding> _listaCentros = new List<ContactoViewModel.CentroBinding>();
        private bool _noCentros;

        public ICommand OnLlamarCentroCommand { get; private set; }

        /// <summary>
        /// Read once here, so a later change to Extras.Contacto_Emergencias does not affect a page
        /// already built.
        /// </summary>
        public bool EsEmergencia { get; } = Extras.Contacto_Emergencias;

        public string Titulo => EsEmergencia ? AppResources.PedirAmbulancia_SolicitarTelefono : AppResources.Contacto;

        public List<ContactoViewModel.CentroBinding> ListaCentros
        {
            get => _listaCentros;
            set
            {
                _listaCentros = value;
                OnPropertyChanged(nameof(ListaCentros));
            }
        }

        public bool NoCentros
        {
            get => _noCentros;
            set
            {
                _noCentros = value;
                OnPropertyChanged(nameof(NoCentros));
            }
        }

        public ListaCentrosUrgenciasViewModel()
        {
            OnLlamarCentroCommand = new Command<ContactoViewModel.CentroBinding>(LlamarCentro);
        }

        /// <summary>
        /// async void: the caller cannot await it, so the page's constructor returns while centres
        /// still load.
        /// </summary>
        public async void Initialize()
        {
            try
            {
                IsBusy = true;
                // Associated centres go through LegacyToDto so both branches give the same element
                // type for the filter below.
                var centros = EsEmergencia
                    ? (await _appManager.ServiceManager.GetCentrosAmbulancia()).ListaCentros.Value
                    : (await _appManager.ServiceManager.GetCentrosAsociados()).Select(c => c.LegacyToDto()).ToList();
                ListaCentros = centros.Where(c => !string.IsNullOrWhiteSpace(c.Telefono))
                                      .Select(c => new ContactoViewModel.CentroBinding { Centro = c }).ToList();
                NoCentros = ListaCentros.Count == 0;
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepción al obtener los centros", ex);
                // ListaCentros keeps its earlier value on failure; only NoCentros reports it.
                NoCentros = true;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void LlamarCentro(ContactoViewModel.CentroBinding centro)
        {
            if (centro != null && !DeviceManager.LlamarTelefono(centro.Centro.Telefono))
            {
                await UIManager.DisplayAlert(AppResources.ErrorTelefonia);
            }
        }
    }
}
