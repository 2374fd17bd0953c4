namespace AppPacientes.Models.Enums
{
    /// <summary>
    /// Members rely on implicit values starting at 0. Reordering them changes the identity of any
    /// message that was stored or compared by number.
    /// </summary>
    public enum Mensaje
    {
        /// <summary>
        ///  Indica a la página de login que hay que resetear el estado.
        /// </summary>
         Login,
        /// <summary>
        /// Control del login durante el proceso de validación del usuario y descarga del resto de datos del sistema
        /// </summary>
        ValidandoUsuario,
        /// <summary>
        /// Mensaje para actualizar el estado en la página login tras terminar el alta de un usuario
        /// </summary>
        LoginAltaUpdateViewModel,
        /// <summary>
        /// Mensaje para actualizar el datepicker una vez elegido el tipo de cita
        /// </summary>
         CitasPedirCitaUpdateCalendar,
        /// <summary>
        /// Mensaje de actualización de la página mis citas
        /// </summary>
        CitasMisCitasActualiza,
        /// <summary>
        /// Mensaje para actualizar la página del turno en la sala de espera
        /// </summary>
        Turno,
        /// <summary>
        /// Mensaje previo para indicar a la página de turno/hospitaldedía que debe comenzar a hacer scroll hacia el in
        /// </summary>
        ScrollInicio,
        /// <summary>
        /// Indica a la página que debe actualizarse manualmente (normalmente por algún evento de navegación concreto)
        /// </summary>
        Refresh,
        Volver
    }
}
