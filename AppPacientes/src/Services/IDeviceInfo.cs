namespace AppPacientes.Services
{
    public interface IDeviceInfo
    {
        /// <summary>
        ///  Indicai está permitido por el usuario utilizar determinadas tareas de la aplicación
        /// </summary>
        /// <param name="permission"></param>
        /// <returns></returns>
        bool CheckPermission(int permission);

        /// <summary>
        /// Método para recuperar el identificador único de cada dispositivo, de uso obligatorio en el interface
        /// </summary>
        /// <returns></returns>
        string GetDeviceId();

        /// <summary>
        /// Para comprobar si el dispositivo dispone de servicios sql o hms (si no tiene se inhabilitan opciones)
        /// </summary>
        /// <returns></returns>
        bool CheckGooglePlayServices();

        /// <summary>
        /// Returns whether the device can make phone calls.
        /// </summary>
        bool HasTelephony();

        /// <summary>
        /// Método para forzar la salida total de la aplicación.
        /// </summary>
        void KillApp();
    }
}
