// Stand-in for the hospital backend's database: the seed data that stubs/Servidor reads from datos.json.
using DataContracts;

namespace Servidor
{
    /// <summary>
    /// Datos iniciales del servidor (datos.json). Las fechas se dan en días desde hoy para que siempre
    /// haya citas de hoy y de los próximos días; Estado las convierte en fechas al cargar.
    /// </summary>
    public class Datos
    {
        public Ajustes Configuracion { get; set; } = new Ajustes();
        public List<Paciente> Pacientes { get; set; } = new();
        public List<Centro> Centros { get; set; } = new();
        public List<Pagador> Pagadores { get; set; } = new();
        public List<Especialidad> Especialidades { get; set; } = new();
        public List<Medico> Medicos { get; set; } = new();
        public List<Cita> Citas { get; set; } = new();
        public List<Medicamento> Medicacion { get; set; } = new();
        public List<Documento> Documentos { get; set; } = new();
        public List<Pais> Paises { get; set; } = new();
        public List<TipoDocumentoIdentificacionDto> TiposDocumento { get; set; } = new();
        public List<MensajeIdiomaDTO> MensajesOnline { get; set; } = new();
        public List<Lugar> Lugares { get; set; } = new();
        public List<Enlace> Enlaces { get; set; } = new();

        public class Ajustes
        {
            /// <summary>Con texto, EstaServicioAppDisponible lo devuelve y la app se cierra.</summary>
            public string ServicioNoDisponible { get; set; }
            public string LicenciaHtml { get; set; }
            public InformacionContactoDto Contacto { get; set; }
            /// <summary>Dirección de la web de pacientes con la que se forman los enlaces que se envían.</summary>
            public string BaseEnlaces { get; set; } = "https://online.portalpacientes.example";
            public int SegundosEstadoAmbulancia { get; set; } = 30;
            public int MinutosReservaHueco { get; set; } = 10;
        }

        public class Paciente
        {
            public int PacienteId { get; set; }
            public int CentroId { get; set; }
            public string Alias { get; set; }
            /// <summary>Sin contraseña el paciente no tiene acceso online.</summary>
            public string Password { get; set; }
            public string Nombre { get; set; }
            public string Apellido1 { get; set; }
            public string Apellido2 { get; set; }
            public string Documento { get; set; }
            public DateTime? FechaNacimiento { get; set; }
            public string Email { get; set; }
            public string Telefono { get; set; }
            public int PagadorId { get; set; } = 1;
            public bool RecibirEncuestas { get; set; }
            public bool AvisoCitasEmail { get; set; }
            public string NombreApellidos => string.Join(" ", new[] { Nombre, Apellido1, Apellido2 }.Where(s => !string.IsNullOrWhiteSpace(s)));
        }

        public class Centro
        {
            public int CentroId { get; set; }
            /// <summary>Sin padre o con padre 99 el centro es su propia base de datos.</summary>
            public int? CentroPadreId { get; set; }
            public string NomCentro { get; set; }
            public string Direccion { get; set; }
            public string Telefono { get; set; }
            public string TelefonoUrgencias { get; set; }
            public double Latitud { get; set; }
            public double Longitud { get; set; }
            public bool ExcluirWeb { get; set; }
            public int CentroBd => CentroPadreId == null || CentroPadreId == 99 ? CentroId : CentroPadreId.Value;
        }

        public class Pagador
        {
            public int PagadorId { get; set; }
            public string NomPagador { get; set; }
            public bool Concertado { get; set; }
            public bool RequiereColectivo { get; set; }
            public bool PorDefecto { get; set; }
            public int PlanPrecioId { get; set; }
            /// <summary>Centros que lo aceptan; vacía, todos.</summary>
            public List<int> Centros { get; set; } = new();
            public List<ColectivoDto> Colectivos { get; set; } = new();
        }

        public class Especialidad
        {
            public int EspecialidadId { get; set; }
            public string NomEspecialidad { get; set; }
            public List<CondicionDto> Condiciones { get; set; } = new();
            public string TextoInformativo { get; set; }
        }

        public class Medico
        {
            public int RecursoId { get; set; }
            public string NomRecurso { get; set; }
            public int CentroId { get; set; }
            public int EspecialidadId { get; set; }
            /// <summary>Condiciones (RecursoTipoConsultaAtiendeId) que atiende.</summary>
            public List<int> Condiciones { get; set; } = new();
            public string TextoCondicion { get; set; }
            public int PrestacionId { get; set; }
            public string NomPrestacion { get; set; }
            public string Consulta { get; set; }
            public int Duracion { get; set; } = 20;
            public List<Bloque> Horario { get; set; } = new();
        }

        /// <summary>Un tramo de la agenda semanal: días (0 domingo ... 6 sábado) y horas.</summary>
        public class Bloque
        {
            public List<int> Dias { get; set; } = new();
            public TimeSpan Desde { get; set; }
            public TimeSpan Hasta { get; set; }
        }

        public class Cita
        {
            public int CitaId { get; set; }
            public int PacienteId { get; set; }
            public int RecursoId { get; set; }
            public int PagadorId { get; set; } = 1;
            public int Dias { get; set; }
            public TimeSpan Hora { get; set; }
            /// <summary>Si se da, la cita es de hoy, a estos minutos de la hora de arranque.</summary>
            public int? EnMinutos { get; set; }
            public DateTime FechaHora { get; set; }
            public bool Anulada { get; set; }
            public short? Retraso { get; set; }
            /// <summary>El paciente ya ha llegado: no puede avisar de un retraso.</summary>
            public bool Llegada { get; set; }
        }

        public class Medicamento
        {
            public int PacienteId { get; set; }
            public int RecetaId { get; set; }
            public string NomMedicamento { get; set; }
            /// <summary>Sin valor el tratamiento no ha empezado (FechaDesde nula).</summary>
            public int? InicioDias { get; set; }
            public int? FinDias { get; set; }
            public string FechaDesde { get; set; }
            public string HoraDesde { get; set; }
            public string FechaHasta { get; set; }
            public string HoraHasta { get; set; }
            public string Dosis { get; set; }
            public int PosologiaId { get; set; }
            public string NomPosologia { get; set; }
            public string InstruccionesPaciente { get; set; }
            public int Duracion { get; set; } = -1;
            public int DuracionTipo { get; set; } = -1;
        }

        public class Documento
        {
            public int Id { get; set; }
            public int PacienteId { get; set; }
            /// <summary>1 Mi historial, 2 Mis documentos.</summary>
            public int Seccion { get; set; }
            public int Dias { get; set; }
            public DateTime Fecha { get; set; }
            public int CentroId { get; set; }
            public string Nombre { get; set; }
            public int TipoDocumento { get; set; }
            public string NombreTipoDocumento { get; set; }
            public string NomEspecialidad { get; set; }
            /// <summary>Ruta del fichero, relativa a datos.json.</summary>
            public string Fichero { get; set; }
        }

        public class Pais
        {
            public string PaisID { get; set; }
            public string PaisNom { get; set; }
            public string Prefijo { get; set; }
        }

        public class Lugar
        {
            public double Latitud { get; set; }
            public double Longitud { get; set; }
            public string Direccion { get; set; }
        }

        /// <summary>Un enlace enviado por correo o SMS; Tipo sigue a DataContracts.TipoReferenciaEmail.</summary>
        public class Enlace
        {
            public string Referencia { get; set; }
            public int Tipo { get; set; }
            public int? PacienteId { get; set; }
            public int? CitaId { get; set; }
            public int? DocumentoId { get; set; }
            public int? CentroId { get; set; }
            public int? EspecialidadId { get; set; }
            public int? CondicionId { get; set; }
            public int? PagadorId { get; set; }
            public string Url { get; set; }
            public string Prueba { get; set; }
            public bool Claustrofobia { get; set; }
            public string Preparacion { get; set; }
            public List<string> Advertencias { get; set; }
            public string AlertaContraste { get; set; }
            public bool Usado { get; set; }
        }
    }
}
