namespace AppPacientes.Resources.Constantes
{
	public static class Parametro
	{
		// <summary>
		// Monedero actualmente solo configurado para CNT - Se ha creado otro campo en la clase paciente
		// </summary>
		public const int PagoPersonal = 1;

		/// <summary>
		/// Nombre de la aplicación
		/// </summary>
		public const string NombreApp = "BRIDANIA Pacientes";

		/// <summary>
		/// AppBuild is digits only, while AppVersion uses dotted form.
		/// </summary>
		public const string AppBuild = "500088"; // debe aparecer sin puntos

		public const string AppId = "1"; // Para mostrar en el acerca de

		public const string AppVersion = "3.0.8";

		/// <summary>
		/// Días de atención en el centro (1 = domingo)
		/// </summary>
		public const string AtencionDias = "1111100";

		/// <summary>
		/// Dirección del centro de atención
		/// </summary>
		public const string AtencionEmail = "info@clinica.example";

		public const string UrlContacto = "https://contacto.clinica.example/";

		/// <summary>
		/// Hora final de atención en el centro (HH:mm)
		/// </summary>
		public const string AtencionHoraFin = "20:00";

		/// <summary>
		/// Hora de comienzo de atención en el centro (HH:mm)
		/// </summary>
		public const string AtencionHoraInicio = "08:00";

		/// <summary>
		/// Teléfono de atención al paciente en el centro
		/// </summary>
		public const string AtencionTelefono = "960000000";

		/// <summary>
		/// Nombre para registrar los recordatorios en la app del calendario del dispositivo
		/// </summary>
		public const string CalendarioNombre = "BRIDANIA";

		/// <summary>
		/// Tiempo en minutos antes del inicio de la cita en el que se creará un recordatorio
		/// </summary>
		public const string CalendarioTiempoReminder = "60";

		/// <summary>
		/// Indica la cultura por defecto de la app
		/// </summary>
		public const string DefaultCulture = "es-ES";

		/// <summary>
		/// Clave pública usada en la cabecera de los mensajes para presentar credenciales en algunas peticiones.
		/// </summary>
		public const string ServicioClavePublic = "YOUR_PUBLIC_SERVICE_KEY";

		/// <summary>
		/// Usuario publico usado en la cabecera de los mensajes para presentar credenciales en algunas peticiones.
		/// </summary>
		public const string ServicioUsuarioPublic = "public,YOUR_SERVICE_USER";

		/// <summary>
		/// This is an embedded resource name in the form namespace + folder + file. Renaming the
		/// file breaks the lookup.
		/// </summary>
		public const string TextoLicencia = "AppPacientes.Locale.Licencia.txt";

		/// <summary>
		/// Measured in seconds.
		/// </summary>
		public const int TiempoVisibleBurbujaGlobal = 4; // Segundos

		/// <summary>
		/// Resolución mínima en dp para adaptar los layouts. Utilizada para simplificar la presentación de las tablas responsives.
		/// </summary>
		public const double DisplayWidthMinimo = 640; // Medido en dp no en px

		/// <summary>
		/// Altura mínima recomendada para la aplicación
		/// </summary>
		public const double DisplayHeightMinimo = 640;
	}
}
