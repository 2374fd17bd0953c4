namespace AppPacientes.Resources.Constantes
{
    public static class PushNotification
    {
        /// <summary>
        /// Identificador única de la notificación en la base de datos
        /// </summary>
        public const string NotificacionPushId = "notificacionpush_id";

        /// <summary>
        /// These are payload keys. They must match exactly what the server sends.
        /// </summary>
        public const string CentroId = "centro_id";
        public const string ActionNotificationTag = "action_notification_tag";
        public const string Activo = "activo";
        public const string Alerta = "alerta";
        public const string Body = "body";
        public const string Build = "build";
        public const string Consulta = "consulta";
        public const string Enlace = "enlace";
        public const string EpisodioId = "episodio_id";
        public const string Especialidad = "especialidad";
        public const string Especialista = "especialista";
        public const string FechaCaducidad = "fecha_caducidad";
        public const string FechaCita = "fecha_cita";
        public const string Mensaje = "mensaje";
        public const string PacienteId = "paciente_id";
        public const string Pagina = "pagina";

        /// <summary>
        /// No es técnicamente correcto usar esta referencia, creada en base al espacio de columna de la tabla de citas
        /// para indicar el tipo de cita. Se debería crear un campo diferente, pero no es fácil actualizarlo en todas
        /// las máquinas y es una referencia que carece de importancia por tanto.
        /// </summary>
        public const string ReferenciaCita = "ref_cita";

        public const string Silent = "silent";
        public const string Timestamp = "timestamp";
        public const string TipoNotificacion = "tipo_notificacion";
        public const string Title = "title";

        /// <summary>
        /// These are topic names passed to IPushNotification.SubscribeToTopic.
        /// </summary>
        public const string TopicDev = "development";
        public const string TopicGeneral = "general";
        public const string Url = "url";
    }
}
