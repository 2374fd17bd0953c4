using Newtonsoft.Json;

namespace AppPacientes.Models
{
    public class PaisModel
    {
        private string _paisNom;
        private string _prefijo;

        /// <summary>
        /// Inicialización o valor por defecto: todos los campos vacios
        /// </summary>
        public PaisModel()
        {
            PaisID = string.Empty;
            PaisNom = string.Empty;
            // With both fields empty, PaisNomPrefijo starts as " +".
            Prefijo = string.Empty;
        }

        /// <summary>
        /// El ID del país
        /// </summary>
        [JsonProperty(PropertyName = "PaisID")]
        public string PaisID { get; set; }

        [JsonProperty(PropertyName = "PaisNom")]
        public string PaisNom
        {
            get
            {
                return _paisNom;
            }

            set
            {
                _paisNom = value;
            }
        }

        [JsonProperty(PropertyName = "Prefijo")]
        public string Prefijo
        {
            get
            {
                return _prefijo;
            }

            set
            {
                _prefijo = value;

                // PaisNomPrefijo is rebuilt only here, so PaisNom must be set first. For example,
                // "España" and "34" give "España +34". Json.NET assigns properties in JSON order,
                // so PaisNom must come before Prefijo in the payload.
                this.PaisNomPrefijo = _paisNom + " +" + _prefijo;
            }
        }

        public string PaisNomPrefijo { get; set; }
    }
}
