namespace AppPacientes.Models
{
    /// <summary>
    /// Clase serializable para el 'ExceptionInformacion' de la 'RespuestaSOAP'
    /// </summary>
    public class PeticionWebServiceInfo
    {
        private string _urlPeticion;

        /// <summary>
        /// url del webservice llamado, incluido el método
        /// </summary>
        public string UrlPeticion
        {
            get
            {
                return _urlPeticion;
            }

            set
            {
                // This counts consecutive assignments of the same URL: setting A, A, A gives 3,
                // and setting B afterwards resets it to 1. The first assignment always gives 1.
                Llamadas = System.String.Equals(value, _urlPeticion) ? Llamadas + 1 : 1;
                _urlPeticion = value;
            }
        }

        /// <summary>
        /// Url completa {UrlPeticion}{Body}
        /// </summary>
        public string UrlCompleta { get; set; }

        /// <summary>
        /// Número de veces que se ha intentado hacer la llamada a este webservice con este método
        /// </summary>
        public int Llamadas { get; private set; } = 0;
    }
}
