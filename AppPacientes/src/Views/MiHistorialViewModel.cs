using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using DataContracts;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    /// <summary>
    /// Documents of one section (clinical history or my documents) since a date, grouped by
    /// document type; a chosen document is downloaded and handed to the phone's viewer.
    /// </summary>
    public class MiHistorialViewModel : BaseViewModel
    {
        private readonly SeccionDocumentos _seccion;
        private DateTime _selectedDate;
        private bool _noInformes;
        private ObservableCollection<HistoriaClinicaGrupoModel> _listaEpisodios = new ObservableCollection<HistoriaClinicaGrupoModel>();
        private DocumentoDto _selectedDocumento;
        private int _ultimaPeticion;

        public ICommand OnObtenerHistorialCommand { get; private set; }
        public ICommand OnSelectedDocumentoCommand { get; private set; }

        public MiHistorialViewModel(SeccionDocumentos seccion = SeccionDocumentos.MiHistorial)
        {
            _seccion = seccion;
            OnObtenerHistorialCommand = new Command(ObtenerHistorial);
            OnSelectedDocumentoCommand = new Command<DocumentoDto>(AbrirDocumento);
        }

        /// <summary>
        /// Documents dated from this day on; choosing another day lists again.
        /// </summary>
        public DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                if (_selectedDate == value)
                    return;
                _selectedDate = value;
                OnPropertyChanged(nameof(SelectedDate));
                ObtenerHistorial();
            }
        }

        public bool NoInformes
        {
            get => _noInformes;
            set
            {
                _noInformes = value;
                OnPropertyChanged(nameof(NoInformes));
            }
        }

        public ObservableCollection<HistoriaClinicaGrupoModel> ListaEpisodios
        {
            get => _listaEpisodios;
            set
            {
                _listaEpisodios = value;
                OnPropertyChanged(nameof(ListaEpisodios));
            }
        }

        /// <summary>
        /// A row chosen in the list opens its document, like a tap on its card.
        /// </summary>
        public DocumentoDto SelectedDocumento
        {
            get => _selectedDocumento;
            set
            {
                _selectedDocumento = value;
                OnPropertyChanged(nameof(SelectedDocumento));
                if (value != null)
                    AbrirDocumento(value);
            }
        }

        /// <summary>
        /// Starts with the documents of the last year.
        /// </summary>
        public void Initialize()
        {
            SelectedDate = DateTime.Today.AddYears(-1);
        }

        private async void ObtenerHistorial()
        {
            // Only the newest request fills the list, so an older answer that arrives late after a
            // date change is dropped.
            int peticion = ++_ultimaPeticion;
            try
            {
                IsBusy = true;
                var documentos = await _appManager.ServiceManager.GetListaDocumentos((int)_seccion, SelectedDate);
                if (peticion != _ultimaPeticion)
                    return;

                var grupos = documentos
                    .OrderByDescending(d => d.Fecha)
                    .GroupBy(d => d.NombreTipoDocumento ?? string.Empty)
                    .Select(g =>
                    {
                        var grupo = new HistoriaClinicaGrupoModel(g.Key) { Imagen = g.First().Icono ?? string.Empty };
                        foreach (var documento in g)
                            grupo.Add(documento);
                        return grupo;
                    });
                ListaEpisodios = new ObservableCollection<HistoriaClinicaGrupoModel>(grupos);
                NoInformes = ListaEpisodios.Count == 0;
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepción al obtener los documentos", ex);
            }
            finally
            {
                if (peticion == _ultimaPeticion)
                    IsBusy = false;
            }
        }

        /// <summary>
        /// The server answers with the file's bytes, written and opened on the phone, or with an
        /// address opened in the browser.
        /// </summary>
        private async void AbrirDocumento(DocumentoDto documento)
        {
            // A tap on the card also selects the row: the second call finds the page busy.
            if (documento == null || IsBusy)
                return;

            try
            {
                IsBusy = true;
                bool abierto = false;
                var respuesta = await _appManager.ServiceManager.GetDocumento(documento);
                if (respuesta != null && respuesta.Ok)
                {
                    if (respuesta.Bytes != null && respuesta.Bytes.Length > 0)
                    {
                        var extension = string.IsNullOrWhiteSpace(documento.Extension) ? GestorFicheros.EXTENSION_PDF : "." + documento.Extension.TrimStart('.');
                        abierto = await GestorFicheros.AbrirFicheroFromBytes(respuesta.Bytes, $"documento_{documento.CentroId}_{documento.Id}{extension}");
                    }
                    else if (!string.IsNullOrWhiteSpace(respuesta.UrlString))
                    {
                        abierto = await DeviceManager.OpenInDeviceBrowser(respuesta.UrlString);
                    }
                }

                if (!abierto)
                    await UIManager.DisplayAlert(AppResources.ErrorPeticion);
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepción al abrir el documento", ex);
            }
            finally
            {
                IsBusy = false;
                SelectedDocumento = null;
            }
        }
    }
}
