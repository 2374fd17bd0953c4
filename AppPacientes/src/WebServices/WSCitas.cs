using System.Threading.Tasks;
using AppPacientes.Resources.ServicioWeb;
using DataContracts;

namespace AppPacientes.WebServices
{
	/// <summary>
	/// Llamadas al servicio de citas. Todas son públicas: el paciente viaja en los datos, porque
	/// también se pide cita sin sesión iniciada. Cada una devuelve null si la petición lanza una excepción.
	/// </summary>
	public static class WSCitas
	{
		/// <summary>
		/// Centros donde se puede pedir cita (el paciente puede ser null).
		/// </summary>
		public static Task<RespuestaAppDto> ObtenerCentrosCita(PacienteDto paciente)
			=> Llamar(Citas.Metodo.ObtenerCentrosCita, new ComunDto { Paciente = paciente });

		/// <summary>
		/// Pagadores (compañías) del centro; el paciente puede ser null.
		/// </summary>
		public static Task<RespuestaAppDto> ObtenerPagadores(CentroDto centro, PacienteDto paciente)
			=> Llamar(Citas.Metodo.ObtenerPagadores, new ComunDto { Centro = centro, Paciente = paciente });

		/// <summary>
		/// Comprueba que el paciente puede citarse con el pagador (y su colectivo) en el centro, y se lo asocia.
		/// </summary>
		public static Task<RespuestaAppDto> ValidarAsociarPagador(CentroDto centro, PacienteDto paciente, PagadorDto pagador)
			=> Llamar(Citas.Metodo.ValidarAsociarPagador, new ComunDto { Centro = centro, Paciente = paciente, Pagador = pagador });

		public static Task<RespuestaAppDto> ObtenerColectivos(CentroDto centro, PagadorDto pagador)
			=> Llamar(Citas.Metodo.ObtenerColectivos, new ComunDto { Centro = centro, Pagador = pagador });

		public static Task<RespuestaAppDto> ObtenerEspecialidadesCita(CentroDto centro)
			=> Llamar(Citas.Metodo.ObtenerEspecialidadesCita, new ComunDto { Centro = centro });

		public static Task<RespuestaAppDto> ObtenerCondicionesEspecialidad(CitaParametrosDto parametros)
			=> Llamar(Citas.Metodo.ObtenerCondicionesEspecialidad, parametros);

		public static Task<RespuestaAppDto> ObtenerFacultativosEspecialidad(CitaParametrosDto parametros)
			=> Llamar(Citas.Metodo.ObtenerFacultativosEspecialidad, parametros);

		/// <summary>
		/// DatosRespuesta trae el texto tal cual (vacío si no hay nada que avisar).
		/// </summary>
		public static Task<RespuestaAppDto> ObtenerCondicionInformativa(CitaParametrosDto parametros)
			=> Llamar(Citas.Metodo.ObtenerCondicionInformativa, parametros);

		/// <summary>
		/// Días con algún hueco libre entre FechaHuecosDesde y FechaHuecosHasta, de HoraDesde a HoraHasta.
		/// </summary>
		public static Task<RespuestaAppDto> ObtenerFechasConHueco(CitaParametrosDto parametros)
			=> Llamar(Citas.Metodo.ObtenerFechasConHueco, parametros);

		/// <summary>
		/// Devuelve los mismos parámetros con HuecosLibres rellenos.
		/// </summary>
		public static Task<RespuestaAppDto> ObtenerHuecosRangoFechas(CitaParametrosDto parametros)
			=> Llamar(Citas.Metodo.ObtenerHuecosRangoFechas, parametros);

		public static Task<RespuestaAppDto> ReservarHuecoCita(ReservarHuecosDto huecos)
			=> Llamar(Citas.Metodo.ReservarHuecoCita, huecos);

		public static Task<RespuestaAppDto> LiberarHuecosReservados(ReservarHuecosDto huecos)
			=> Llamar(Citas.Metodo.LiberarHuecosReservados, huecos);

		/// <summary>
		/// Da la cita del hueco elegido; con EsEdicionCita sustituye a la cita CitaId.
		/// </summary>
		public static Task<RespuestaAppDto> DarCita(CitaParametrosDto parametros)
			=> Llamar(Citas.Metodo.DarCita, parametros);

		public static Task<RespuestaAppDto> ObtenerCitasPaciente(PacienteDto paciente)
			=> Llamar(Citas.Metodo.ObtenerCitasPaciente, paciente);

		public static Task<RespuestaAppDto> AnularCita(CitaDto cita)
			=> Llamar(Citas.Metodo.AnularCita, cita);

		/// <summary>
		/// Avisa de que el paciente llegará tarde a la cita de hoy; cita.Retraso lleva los minutos.
		/// </summary>
		public static Task<RespuestaAppDto> SolicitarRetrasoCita(CitaDto cita)
			=> Llamar(Citas.Metodo.SolicitarRetrasoCita, cita);

		static Task<RespuestaAppDto> Llamar(Citas.Metodo metodo, object datos)
			=> ServiceHandler.EnviarAsync(Citas.UriTemplate, metodo.ToString(), datos, true);
	}
}
