using System;
using System.Collections.Generic;
using DataContracts;
using AppPacientes.Helpers;
using Newtonsoft.Json.Linq;

namespace AppPacientes.Models
{
    /// <summary>
    /// Each Lazy list uses the default factory, so reading Value creates an empty list on first
    /// access rather than returning null.
    /// </summary>
    public class Respuesta
    {
        public Respuesta()
        {
            // CodigoRespuesta starts at -1 from both the initializer and the constructor, so a new
            // Respuesta is never Ok.
            CodigoRespuesta = -1;
        }

        public int CodigoRespuesta { get; set; } = -1;

        public string MensajeRespuesta { get; set; } = string.Empty;

        public bool Ok
        {
            // Only code 0 means success. Any other value, including the default -1, counts as a
            // failure.
            get { return CodigoRespuesta == 0; }
        }

        #region Campos de uso general

        /// <summary>
        /// This stays at -1 until a response sets it.
        /// </summary>
        public int SolicitaValidacionTelefonoCodigoSMS { get; set; } = -1;

        #endregion

        #region Campos de uso específico: cita médica

        /// <summary>
        /// Lazy: Solo se carga cuando se necesita
        /// </summary>
        public Lazy<List<DateTime>> GetFechasConHuecoHuecos { get; set; } = new Lazy<List<DateTime>>();

        /// <summary>
        /// Lazy: Solo se carga cuando se necesita
        /// </summary>
        public Lazy<List<HuecoCitaDto>> GetHuecosCitaHuecos { get; set; } = new Lazy<List<HuecoCitaDto>>();

        /// <summary>
        /// Lazy: Solo se carga cuando se necesita
        /// </summary>
        public Lazy<List<CentroDto>> ListaCentros { get; set; } = new Lazy<List<CentroDto>>();

        /// <summary>
        /// Lazy: Solo se carga cuando se necesita
        /// </summary>
        public Lazy<List<EspecialidadDto>> ListaEspecialidades { get; set; } = new Lazy<List<EspecialidadDto>>();

        /// <summary>
        /// Lazy: Solo se carga cuando se necesita
        /// </summary>
        public Lazy<List<RecursoDto>> ObtenerMedicos { get; set; } = new Lazy<List<RecursoDto>>();

        /// <summary>
        /// Lazy: Solo se carga cuando se necesita
        /// </summary>
        public Lazy<List<CondicionDto>> ObtenerCondicionesEspecialidad { get; set; } = new Lazy<List<CondicionDto>>();

        /// <summary>
        /// Lazy: Solo se carga cuando se necesita
        /// </summary>
        public Lazy<List<PagadorDto>> ListaPagadores { get; set; } = new Lazy<List<PagadorDto>>();

        /// <summary>
        /// Lazy: Solo se carga cuando se necesita
        /// </summary>
        public Lazy<List<ColectivoDto>> ListaColectivos { get; set; } = new Lazy<List<ColectivoDto>>();

        #endregion

        /// <summary>
        /// Starts as an empty AltaPacienteDTO rather than null.
        /// </summary>
        public AltaPacienteDTO AltaPacienteFormulario { get; set; } = new AltaPacienteDTO();
        public JObject ParsedObject { get; set; }
        public string TipoRespuesta { get; set; }
        /// <summary>
        /// Bytes is a public field rather than a property, and it is null until assigned.
        /// </summary>
        public byte[] Bytes;
        public bool Estado { get; set; }
        public string UrlString { get; set; }

        public override string ToString()
        {
            // Shows only ParsedObject. A null ParsedObject prints as empty text.
            return $"{nameof(ParsedObject)}: {ParsedObject}";
        }

        public PacienteDto Usuario { get; set; }

        public string SolicitaValidacionTelefonoCodigoDispositivo { get; set; }

        /// <summary>
        /// Contiene los datos de la petición de ambulancia
        /// Se usa desde la página 'PedirAmbulanciaPage'
        /// </summary>
        public PeticionAmbulancia PeticionAmbulancia { get; set; }
    }
}
