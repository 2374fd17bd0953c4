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
                this.PaisNomPrefijo = _paisNom + " +" + _prefijo;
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

                // PaisNomPrefijo is rebuilt here and in PaisNom, in either order. For example,
                // "España" and "34" give "España +34".
                this.PaisNomPrefijo = _paisNom + " +" + _prefijo;
            }
        }

        public string PaisNomPrefijo { get; set; }
    }
}
