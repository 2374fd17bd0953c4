namespace AppPacientes.Resources.Constantes
{
    public static class FormatoFecha
    {
        /// <summary>
        /// Nombre del dia de la semana abreviado
        /// </summary>
        public const string DiaSemana = "dddd";

        public const string Fecha = "dd/MM/yyyy";

        /// <summary>
        /// Composed from Fecha, so changing Fecha also changes this format. Example output:
        /// "05/03/2024 14:30".
        /// </summary>
        public const string FechaHora = Fecha + " HH:mm";

        /// <summary>
        /// The colon is escaped so it is written literally. Without the escape, a culture's time
        /// separator could replace it.
        /// </summary>
        public const string Hora = "HH\\:mm";

        /// <summary>
        /// Formato utilizado para enviar información date time al servidor
        /// </summary>
        public const string Timestamp = "yyyy-MM-dd HH:mm:ss.fff";
    }
}
