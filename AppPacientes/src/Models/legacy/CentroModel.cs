/*
 * Holds a centre as received in JSON, gives it two derived values, an uppercase "name (phone)"
 * label and the id to use for appointments, and converts it into a CentroDto. The second
 * constructor fills the fields directly; the parent id is left null there, so CentroBd falls back
 * to CentroId.
 */
using DataContracts;
using AppPacientes.Helpers;
using Newtonsoft.Json;

namespace AppPacientes.Models.legacy
{
    public class CentroModel
    {
        public CentroModel()
        {
        }

        public CentroModel(int centroId, string nombre, string telefono, string centroConexionId, string direccion)
        {
            CentroId = centroId;
            NomCentro = nombre;
            Telefono = telefono;
            CentroConexionId = centroConexionId;
            Direccion = direccion;
        }

        /// <summary>
        /// Id del centro padre; puede no tenerlo
        /// </summary>
        [JsonProperty("CentroPadreId")]
        public int? CentroPadreId { get; set; }

        /// <summary>
        /// -1 marks a centre whose id has not been set.
        /// </summary>
        [JsonProperty("CentroId")]
        public int CentroId { get; set; } = -1;

        [JsonProperty("NomCentro")]
        public string NomCentro { get; set; } = string.Empty;

        [JsonProperty("Telefono")]
        public string Telefono { get; set; } = string.Empty;

        /// <summary>
        /// Built from the current values on each read, so "Centro Norte" and "123" give "CENTRO
        /// NORTE (123)".
        /// </summary>
        public string NombreTelefono
        {
            get
            {
                return (NomCentro + " (" + Telefono + ")").ToUpperInvariant();
            }
        }

        [JsonProperty("CentroConexionId")]
        public string CentroConexionId { get; set; } = string.Empty;

        /// <summary>
        /// The JSON key "DirTodo" differs from the property name and must be kept as it is when
        /// renaming.
        /// </summary>
        [JsonProperty("DirTodo")]
        public string Direccion { get; set; } = string.Empty;

        /// <summary>
        /// Para retrocompatibilidad con las citas: si el centro tiene un CentroPadreId distinto de 99, devolver el CentroPadreId que es el de BD. 
        /// Para el resto de centros únicamente devolver el CentroId
        /// </summary>
        public int CentroBd
        {
            get
            {
                // 99 is treated like no parent: a centre with id 12 and parent 99 gives 12, while
                // parent 3 gives 3.
                if (CentroPadreId == null || CentroPadreId == 99)
                {
                    return CentroId;
                }
                else
                {
                    return (int)CentroPadreId;
                }
            }
        }

        /// <summary>
        /// Copies the fields across, but CentroConexionId is turned from text into the DTO's value
        /// through Helper.TryParseNullable, and NombreTelefono and CentroBd are not carried over.
        /// </summary>
        public CentroDto LegacyToDto()
        {
            return new CentroDto
            {
                CentroId = CentroId,
                CentroPadreId = CentroPadreId,
                CentroConexionId = Helper.TryParseNullable(CentroConexionId),
                Direccion = Direccion,
                NomCentro = NomCentro,
                Telefono = Telefono
            };
        }
    }
}
