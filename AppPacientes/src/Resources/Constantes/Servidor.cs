namespace AppPacientes.Resources.Constantes
{
    public static class Servidor
    {
        /// <summary>
        /// Each URL ends in "/Servicios/", so relative endpoint paths are appended directly after
        /// it. The members line up with the ModoPublicacion entries.
        /// </summary>
        public const string Desarrollo = "https://203.0.113.14/Servicios/";

        public const string Test = "https://203.0.113.21/Servicios/";

        public const string Preproduccion = "https://203.0.113.57:4443/Servicios/";

        public const string Produccion = "https://mobileapp.clinica.example:14443/Servicios/";

        /// <summary>
        /// Ruta absoluta usada cuando no se ha podido contra con ninguna de las anteriores url
        /// públicas. Los URL públicos no permiten acceso desde la red interna.
        /// Es especialmente útil cuando se trabaja en local con ciertos switches de red. En implantaciones normales
        /// siempre duplica a la url de producción.
        /// </summary>
        public const string Unreachable = "https://203.0.113.119/Servicios/";

        /// <summary>
        /// Ruta absoluta usada cuando se ejecuta el servidor en ese mismo entorno (estando conectados a la red interna,
        /// o por vpn). Se puede usar en desarrollo.
        /// </summary>
        public const string Local = "https://203.0.113.43:44300/Servicios/";

        /// <summary>
        /// Tiempo de espera generico para las peticiones al backend
        /// </summary>
        public const int TiempoTimeout = 30;

        /// <summary>
        /// Tiempo máximo en segundos en el que se espera que recibir un dato puede llegar a tardar en recibir una respuesta (segundos).
        /// Marca el tiempo en el que se va a mostrar un mensaje de "no tardez mucho más" por si hay algún problema.
        /// </summary>
        public const int TiempoPeticionLenta = 15;
    }
}
