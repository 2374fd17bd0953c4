namespace AppPacientes.Services
{
    /// <summary>
    /// Envio de traza de ejecución al log en cualquiera por cualquier plataforma.
    /// </summary>
    public interface IDeviceLog
    {
        /// <summary>
        /// Función para recibir un mensaje de los dispositivos nativos para pintarlo en el log (p.e. si se realizan
        /// invocaciones con http directamente porque el proxy de ssl falla)
        /// </summary>
        /// <param name="texto"></param>
        void LogInfo(string texto);

        /// <summary>
        /// No utilizado en IOS y URL
        /// </summary>
        void SetStrictMode(bool on);
    }
}
