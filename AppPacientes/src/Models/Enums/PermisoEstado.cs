namespace AppPacientes.Models.Enums
{
    public enum PermisoEstado
    {
        /// <summary>
        /// No se ha preguntado
        /// </summary>
        Unknown,
        /// <summary>
        /// Unknown is 0, so a state that was never set reads as not yet asked.
        /// </summary>
        Allowed,
        Denied
    }
}
