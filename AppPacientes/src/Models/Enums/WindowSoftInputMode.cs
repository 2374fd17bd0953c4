namespace AppPacientes.Models.Enums
{
    public enum WindowSoftInputMode
    {
        /// <summary>
        /// Unspecified is 0 and so is the default value.
        /// </summary>
        Unspecified,
        /// <summary>
        /// Desplaza la pantalla completa por encima del teclado
        /// </summary>
        Pan,
        /// <summary>
        /// Adaptar el tamaño de la actividad a la pantalla con el teclado mostrado
        /// </summary>
        Resize
    }
}
