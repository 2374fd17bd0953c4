using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models.Enums;
using AppPacientes.WebServices;
using DataContracts;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    /// <summary>
    /// Parámetros de la cita: centro, pagador (y colectivo si lo requiere), especialidad, tipo de
    /// consulta y facultativo, cada lista pedida a Citas.svc al elegir la anterior. Parte de los
    /// parámetros preseleccionados al modificar una cita o desde un app link. "Continuar" valida el
    /// pagador del paciente, deja la elección en PreferencesManager.CitaDatos y abre el calendario.
    /// </summary>
    public class CitasParametrosViewModel : BaseViewModel
    {
        #region Variables

        /// <summary>
        /// Parámetros de partida: los preseleccionados o los de la última búsqueda.
        /// </summary>
        CitaParametrosDto _preseleccion;
        PacienteDto _paciente;
        bool _datosCargados;
        int _llamadas;

        /// <summary>
        /// Primera opción de la lista de facultativos: cualquiera de ellos.
        /// </summary>
        readonly RecursoDto _cualquierFacultativo = new RecursoDto { NomRecurso = AppResources.CitasParametros_CualquierFacultativo };

        bool _isPedirCitaBusy;
        bool _isUsuarioLogado;
        string _textoCondicionInformativa;
        List<CentroDto> _listaCentros = new List<CentroDto>();
        List<PagadorDto> _listaPagadores = new List<PagadorDto>();
        List<ColectivoDto> _listaColectivos = new List<ColectivoDto>();
        List<EspecialidadDto> _listaEspecialidades = new List<EspecialidadDto>();
        List<CondicionDto> _listaCondiciones = new List<CondicionDto>();
        List<RecursoDto> _listaFacultativos = new List<RecursoDto>();
        CentroDto _selectedCentro;
        PagadorDto _selectedPagador;
        ColectivoDto _selectedColectivo;
        EspecialidadDto _selectedEspecialidad;
        CondicionDto _selectedCondicion;
        RecursoDto _selectedFacultativo;

        #endregion

        #region Propiedades

        /// <summary>
        /// Evita pulsar "Continuar" dos veces; la página lo pone a false al volver a aparecer.
        /// </summary>
        public bool IsPedirCitaBusy { get => _isPedirCitaBusy; set => Cambiar(ref _isPedirCitaBusy, value, nameof(IsPedirCitaBusy)); }

        /// <summary>
        /// Con sesión iniciada se muestra la pestaña de Mis citas.
        /// </summary>
        public bool IsUsuarioLogado { get => _isUsuarioLogado; set => Cambiar(ref _isUsuarioLogado, value, nameof(IsUsuarioLogado)); }

        public string TextoCondicionInformativa { get => _textoCondicionInformativa; set => Cambiar(ref _textoCondicionInformativa, value, nameof(TextoCondicionInformativa)); }

        public List<CentroDto> ListaCentros { get => _listaCentros; set => Cambiar(ref _listaCentros, value, nameof(ListaCentros)); }
        public List<PagadorDto> ListaPagadores { get => _listaPagadores; set => Cambiar(ref _listaPagadores, value, nameof(ListaPagadores)); }
        public List<ColectivoDto> ListaColectivos { get => _listaColectivos; set => Cambiar(ref _listaColectivos, value, nameof(ListaColectivos)); }
        public List<EspecialidadDto> ListaEspecialidades { get => _listaEspecialidades; set => Cambiar(ref _listaEspecialidades, value, nameof(ListaEspecialidades)); }

        public List<CondicionDto> ListaCondiciones
        {
            get => _listaCondiciones;
            set { if (Cambiar(ref _listaCondiciones, value, nameof(ListaCondiciones))) OnPropertyChanged(nameof(IsCondicionVisible)); }
        }

        public List<RecursoDto> ListaFacultativos
        {
            get => _listaFacultativos;
            set { if (Cambiar(ref _listaFacultativos, value, nameof(ListaFacultativos))) OnPropertyChanged(nameof(IsFacultativoVisible)); }
        }

        public bool IsColectivoVisible => SelectedPagador?.RequiereColectivo == true;
        public bool IsCondicionVisible => ListaCondiciones.Any();
        public bool IsFacultativoVisible => ListaFacultativos.Count > 1;

        public CentroDto SelectedCentro
        {
            get => _selectedCentro;
            set
            {
                if (!Cambiar(ref _selectedCentro, value, nameof(SelectedCentro))) return;
                ListaPagadores = new List<PagadorDto>();
                SelectedPagador = null;
                ListaEspecialidades = new List<EspecialidadDto>();
                SelectedEspecialidad = null;
                if (value != null) _ = CargarDatosCentro(value);
            }
        }

        public PagadorDto SelectedPagador
        {
            get => _selectedPagador;
            set
            {
                if (!Cambiar(ref _selectedPagador, value, nameof(SelectedPagador))) return;
                OnPropertyChanged(nameof(IsColectivoVisible));
                ListaColectivos = new List<ColectivoDto>();
                SelectedColectivo = null;
                if (value?.RequiereColectivo == true) _ = CargarColectivos(SelectedCentro, value);
            }
        }

        public ColectivoDto SelectedColectivo { get => _selectedColectivo; set => Cambiar(ref _selectedColectivo, value, nameof(SelectedColectivo)); }

        public EspecialidadDto SelectedEspecialidad
        {
            get => _selectedEspecialidad;
            set
            {
                if (!Cambiar(ref _selectedEspecialidad, value, nameof(SelectedEspecialidad))) return;
                ListaCondiciones = new List<CondicionDto>();
                SelectedCondicion = null;
                LimpiarFacultativos();
                if (value != null) _ = CargarCondiciones(value);
            }
        }

        public CondicionDto SelectedCondicion
        {
            get => _selectedCondicion;
            set
            {
                if (!Cambiar(ref _selectedCondicion, value, nameof(SelectedCondicion))) return;
                LimpiarFacultativos();
                if (value != null) _ = CargarFacultativos(SelectedEspecialidad, value);
            }
        }

        public RecursoDto SelectedFacultativo { get => _selectedFacultativo; set => Cambiar(ref _selectedFacultativo, value, nameof(SelectedFacultativo)); }

        public ICommand OnPedirCita { get; private set; }
        public ICommand OnMisCitas { get; private set; }

        #endregion

        public CitasParametrosViewModel()
        {
            OnPedirCita = new Command(PedirCita);
            OnMisCitas = new Command(async () => await _appManager.Navigator.GoToPage(Pagina.CitasMisCitas));
        }

        #region Funciones y metodos

        /// <summary>
        /// En cada aparición. Si la página ya tenía sus datos y llegan parámetros preseleccionados
        /// nuevos (modificar otra cita, un app link), se vuelven a cargar con ellos.
        /// </summary>
        public void Initialize()
        {
            IsUsuarioLogado = GestorUsuarios.HayUsuarioLogado;
            if (_datosCargados && HayPreseleccion)
            {
                _ = InitializeParametros();
            }
        }

        /// <summary>
        /// Primera carga de la página.
        /// </summary>
        public Task LoadData() => InitializeParametros();

        /// <summary>
        /// Toma los parámetros de partida, pide los centros y elige el de partida, lo que encadena el
        /// resto de listas.
        /// </summary>
        public async Task InitializeParametros()
        {
            LeerPreseleccion();
            var centros = await ObtenerLista<CentroDto>(() => WSCitas.ObtenerCentrosCita(_paciente));
            _datosCargados = true;

            ListaCentros = centros;
            SelectedCentro = null;
            SelectedCentro = Elegir(centros, c => c.CentroId == _preseleccion?.Centro?.CentroId);
        }

        bool HayPreseleccion => Extras.CitaParametrosPreseleccionados != null
                                || Extras.AppLink?.TipoAppLink == (int)TipoAppLink.LinkCitaParametros;

        /// <summary>
        /// Los parámetros preseleccionados se consumen al leerlos. El paciente es el de esos
        /// parámetros o, si no lo traen, el logado (null si no hay sesión: paciente nuevo).
        /// </summary>
        void LeerPreseleccion()
        {
            CitaParametrosDto preseleccion = null;
            if (Extras.CitaParametrosPreseleccionados != null)
            {
                preseleccion = JsonParser.Deserialize<CitaParametrosDto>(Extras.CitaParametrosPreseleccionados);
                Extras.CitaParametrosPreseleccionados = null;
            }
            else if (Extras.AppLink?.TipoAppLink == (int)TipoAppLink.LinkCitaParametros)
            {
                preseleccion = JsonParser.Deserialize<CitaParametrosDto>(Extras.AppLink.ParametrosCita);
                Extras.AppLink = null;
            }

            if (preseleccion != null) _preseleccion = preseleccion;
            _paciente = _preseleccion?.Paciente ?? GestorUsuarios.UsuarioLogado;
        }

        async Task CargarDatosCentro(CentroDto centro)
        {
            var pagadores = await ObtenerLista<PagadorDto>(() => WSCitas.ObtenerPagadores(centro, _paciente));
            var especialidades = await ObtenerLista<EspecialidadDto>(() => WSCitas.ObtenerEspecialidadesCita(centro));
            if (centro != SelectedCentro) return;

            ListaPagadores = pagadores;
            ListaEspecialidades = especialidades;
            SelectedPagador = Elegir(pagadores, p => p.PagadorId == _preseleccion?.Pagador?.PagadorId) ?? pagadores.FirstOrDefault(p => p.PorDefecto);
            SelectedEspecialidad = Elegir(especialidades, e => e.EspecialidadId == _preseleccion?.Especialidad?.EspecialidadId);
        }

        async Task CargarColectivos(CentroDto centro, PagadorDto pagador)
        {
            var colectivos = await ObtenerLista<ColectivoDto>(() => WSCitas.ObtenerColectivos(centro, pagador));
            if (pagador != SelectedPagador) return;

            ListaColectivos = colectivos;
            SelectedColectivo = Elegir(colectivos, c => c.ColectivoId == _preseleccion?.Pagador?.Colectivo?.ColectivoId);
        }

        /// <summary>
        /// Sin tipos de consulta para la especialidad se pasa directamente a los facultativos.
        /// </summary>
        async Task CargarCondiciones(EspecialidadDto especialidad)
        {
            var condiciones = await ObtenerLista<CondicionDto>(() => WSCitas.ObtenerCondicionesEspecialidad(Parametros(new CitaParametrosDto())));
            if (especialidad != SelectedEspecialidad) return;

            ListaCondiciones = condiciones;
            SelectedCondicion = Elegir(condiciones, c => c.RecursoTipoConsultaAtiendeId == _preseleccion?.Condicion?.RecursoTipoConsultaAtiendeId);
            if (!condiciones.Any())
            {
                await CargarFacultativos(especialidad, null);
            }
        }

        /// <summary>
        /// Facultativos de la especialidad (el primero de la lista es "cualquiera") y el texto
        /// informativo de la especialidad y el tipo de consulta elegidos.
        /// </summary>
        async Task CargarFacultativos(EspecialidadDto especialidad, CondicionDto condicion)
        {
            var parametros = Parametros(new CitaParametrosDto());
            var facultativos = await ObtenerLista<RecursoDto>(() => WSCitas.ObtenerFacultativosEspecialidad(parametros));
            var informativa = await WSCitas.ObtenerCondicionInformativa(parametros);
            if (especialidad != SelectedEspecialidad || condicion != SelectedCondicion) return;

            facultativos.Insert(0, _cualquierFacultativo);
            ListaFacultativos = facultativos;
            var recurso = _preseleccion?.Recurso;
            SelectedFacultativo = facultativos.Skip(1).FirstOrDefault(f => recurso != null
                                      && (recurso.RecursoId != 0 ? f.RecursoId == recurso.RecursoId : f.NomRecurso == recurso.NomRecurso))
                                  ?? _cualquierFacultativo;
            TextoCondicionInformativa = informativa != null && informativa.Ok ? informativa.DatosRespuesta : null;
        }

        void LimpiarFacultativos()
        {
            ListaFacultativos = new List<RecursoDto>();
            SelectedFacultativo = null;
            TextoCondicionInformativa = null;
        }

        /// <summary>
        /// Completa los parámetros dados con el paciente y lo elegido en la página.
        /// </summary>
        CitaParametrosDto Parametros(CitaParametrosDto parametros)
        {
            var pagador = SelectedPagador;
            if (pagador != null)
            {
                pagador.Colectivo = pagador.RequiereColectivo ? SelectedColectivo : null;
            }

            parametros.Paciente = _paciente;
            parametros.PacienteId = _paciente?.PacienteId ?? 0;
            parametros.PacienteCentroId = _paciente?.CentroId ?? 0;
            parametros.Centro = SelectedCentro;
            parametros.Pagador = pagador;
            parametros.Especialidad = SelectedEspecialidad;
            parametros.Condicion = SelectedCondicion;
            return parametros;
        }

        /// <summary>
        /// Command handler (async void): todo error se registra aquí.
        /// </summary>
        private async void PedirCita()
        {
            if (IsPedirCitaBusy || IsBusy) return;

            if (SelectedCentro == null || SelectedPagador == null || SelectedEspecialidad == null
                || (IsColectivoVisible && SelectedColectivo == null) || (IsCondicionVisible && SelectedCondicion == null))
            {
                await UIManager.DisplayAlert(AppResources.Formulario_RelleneCampos);
                return;
            }

            IsPedirCitaBusy = true;
            try
            {
                var parametros = Parametros(_preseleccion ?? new CitaParametrosDto());

                // Un paciente conocido debe poder citarse con el pagador elegido.
                if (_paciente != null)
                {
                    var respuesta = await WSCitas.ValidarAsociarPagador(parametros.Centro, _paciente, parametros.Pagador);
                    if (respuesta == null || !respuesta.Ok)
                    {
                        await UIManager.DisplayAlert(string.IsNullOrWhiteSpace(respuesta?.MensajeUsuario) ? AppResources.ErrorPeticion : respuesta.MensajeUsuario);
                        IsPedirCitaBusy = false;
                        return;
                    }
                }

                // Con un facultativo elegido solo se ofrecen sus huecos; si no, los de todos los de la lista.
                var facultativos = ListaFacultativos.Where(f => f != _cualquierFacultativo).ToList();
                parametros.Recurso = SelectedFacultativo == _cualquierFacultativo ? null : SelectedFacultativo;
                parametros.HuecoCita = null;
                parametros.HuecosLibres = null;
                _preseleccion = parametros;

                PreferencesManager.CitaDatos = new CitaParametrosExtra
                {
                    CitaParametros = parametros,
                    RecursoLista = parametros.Recurso != null ? new List<RecursoDto> { parametros.Recurso } : facultativos,
                    FechaSeleccionada = DateTime.Today,
                    HuecosReservados = PreferencesManager.CitaDatos?.HuecosReservados
                };

                await _appManager.Navigator.GoToPage(Pagina.CitasPedirCitaCalendario);
            }
            catch (Exception ex)
            {
                IsPedirCitaBusy = false;
                Logger.LogFatal("Excepción al pasar al calendario de la cita", ex);
            }
        }

        /// <summary>
        /// Llama al servicio y devuelve la lista de la respuesta (vacía si falla; se muestra el
        /// mensaje del servidor si lo trae). IsBusy sigue activo mientras quede alguna llamada.
        /// </summary>
        async Task<List<T>> ObtenerLista<T>(Func<Task<RespuestaAppDto>> llamada)
        {
            var lista = new List<T>();
            IsBusy = ++_llamadas > 0;
            try
            {
                var respuesta = await llamada();
                if (respuesta != null && respuesta.Ok)
                {
                    lista = JsonParser.Deserialize<List<T>>(respuesta.DatosRespuesta) ?? lista;
                }
                else if (!string.IsNullOrWhiteSpace(respuesta?.MensajeUsuario))
                {
                    await UIManager.DisplayAlert(respuesta.MensajeUsuario);
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal($"Excepción al obtener la lista de {typeof(T).Name}", ex);
            }
            finally
            {
                IsBusy = --_llamadas > 0;
            }
            return lista;
        }

        /// <summary>
        /// El elemento que cumple la condición o, si no hay ninguno, el único de la lista.
        /// </summary>
        static T Elegir<T>(List<T> lista, Func<T, bool> condicion) where T : class
            => lista.FirstOrDefault(condicion) ?? (lista.Count == 1 ? lista[0] : null);

        bool Cambiar<T>(ref T campo, T valor, string propiedad)
        {
            if (Equals(campo, valor)) return false;
            campo = valor;
            OnPropertyChanged(propiedad);
            return true;
        }

        #endregion
    }
}
