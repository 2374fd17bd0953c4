namespace AppPacientes.Models.Enums
{
    public enum Permiso
    {
#pragma warning disable CA1069 // Enums should not have duplicate values
        /// <summary>
        /// None is 0, the default value of a Permiso field.
        /// </summary>
        None, // Usado para comprobar si el permiso no se ha solicitado aún.
#pragma warning restore CA1069 // Enums should not have duplicate values
        /// <summary>
        /// Localización
        /// </summary>
        Location,
        /// <summary>
        /// Calendario
        /// </summary>
        Calendar,
        /// <summary>
        /// No utilizado en Android
        /// </summary>
        Reminders,
        /// <summary>
        /// Notificaciones
        /// </summary>
        PushNotification,
        /// <summary>
        /// No utilizado en Android
        /// </summary>
        Storage
    }
}
