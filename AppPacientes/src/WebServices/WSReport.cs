/*
 * Sends device and diagnostic data to the Report service. PrepararInfoDispositivo fills in the
 * DispositivoInformacion kept in PreferencesManager.Preferences with a center, an install date and
 * a permission summary. The two device methods serialize that shared object, send it, and set
 * DispositivoSeHaActualizado so that a failed send is retried later. LogReport sends a plain-text
 * report built from preferences, users, the current page and DebugInfo. RegistrarPushToken and
 * ReportNotificacionPush send a push token with the users' centers and a notification DTO. Every
 * method catches exceptions and returns the raw response or null.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Resources.ServicioWeb;
using DataContracts;

namespace AppPacientes.WebServices
{
	public static class WSReport
	{
		static AppManager _appManager => AppManager.Instance;

		/// <summary>
		/// Changes the shared preference object in place and returns it. The callers here ignore
		/// the return value and serialize Preferences.DispositivoInformacion directly.
		/// </summary>
		static DispositivoDto PrepararInfoDispositivo()
		{
			var miPref = PreferencesManager.Preferences;
			// A center is filled in only when it is missing (zero or negative). The first user
			// with a non-null, non-zero CentroId supplies it, otherwise it stays 0. For example,
			// users with centers null, 0 and 7 give 7.
			if (miPref.DispositivoInformacion != null && miPref.DispositivoInformacion.CentroId <= 0)
			{
				// Si al crear la información del dispositivo no dispone de un centro lo añadimos
				miPref.DispositivoInformacion.CentroId = GestorUsuarios.Usuarios?.Where(u => u.CentroId != 0 && u.CentroId.HasValue).FirstOrDefault()?.CentroId ?? 0;
			}

			DateTime? fechaUltimaActualizacion = PreferencesManager.Preferences.FechaActualizacion;
			DateTime? fechaInstalacion = PreferencesManager.Preferences.FechaPrimeraInstalacion;
			// With neither date stored yet, both take the current time.
			if ((fechaUltimaActualizacion ?? fechaInstalacion) == null)
			{
				fechaUltimaActualizacion = DateTime.Now;
				fechaInstalacion = fechaUltimaActualizacion;
			}

			// The device's FechaInstalacion takes the last-update date, or the first-install date
			// while there is no update date.
			PreferencesManager.Preferences.DispositivoInformacion.FechaInstalacion = (fechaUltimaActualizacion ?? fechaInstalacion).Value;

			// InformacionAdicional is rebuilt on every call as one readable line holding the four
			// permission statuses.
			PreferencesManager.Preferences.DispositivoInformacion.InformacionAdicional =
				$"Descarga/Almacenamiento documentos: {miPref?.PermissionStatus_Storage}, Geolocalización (Ambulancia): {miPref?.PermissionStatus_Location}, Calendario (Recordatorios de citas): {miPref?.PermissionStatus_Calendar}, Notificaciones Emergentes: {miPref?.PermissionStatus_PushNotification}";
			return PreferencesManager.Preferences.DispositivoInformacion;
		}

		public static async Task<DataContracts.RespuestaAppDto> RegistrarDispositivo()
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{
				PrepararInfoDispositivo();

				var datos = JsonParser.Serialize(PreferencesManager.Preferences.DispositivoInformacion, null, nameof(RegistrarDispositivo));
				// An empty serialization returns null before any request and leaves
				// DispositivoSeHaActualizado untouched, unlike the failure branches below.
				if (string.IsNullOrWhiteSpace(datos))
				{
					return respuesta;
				}

				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Report.UriTemplate,
					Metodo = Report.Metodo.RegistrarDispositivo.ToString(),
					Datos = datos
				}).ConfigureAwait(false);

				// Only a non-null Ok response clears the flag, and the success time is stamped in
				// local time.
				if (respuesta != null && respuesta.Ok)
				{
					PreferencesManager.Preferences.DispositivoSeHaActualizado = false;
					PreferencesManager.Preferences.FechaUltimaActualizacionDispositivo = DateTime.Now;
				}
				else
				{
					// Se marca para volver a ejecutar en la siguiente actualización
					PreferencesManager.Preferences.DispositivoSeHaActualizado = true;
				}
			}
			catch (Exception e)
			{
				// Se marca para volver a ejecutar en la siguiente actualización
				PreferencesManager.Preferences.DispositivoSeHaActualizado = true;
				Logger.LogFatal($"Excepción en {Helper.GetCurrentMethod(nameof(RegistrarDispositivo))}", e, nameof(RegistrarDispositivo));
			}

			return respuesta;
		}

		/// <summary>
		/// Follows the same flow as RegistrarDispositivo and sends the same prepared payload,
		/// differing only in the GuardarInformacionDispositivo method name and the log text.
		/// </summary>
		public static async Task<DataContracts.RespuestaAppDto> GuardarInformacionDispositivo()
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{
				PrepararInfoDispositivo();

				var datos = JsonParser.Serialize(PreferencesManager.Preferences.DispositivoInformacion, null, nameof(GuardarInformacionDispositivo));
				if (string.IsNullOrWhiteSpace(datos))
				{
					return respuesta;
				}

				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Report.UriTemplate,
					Metodo = Report.Metodo.GuardarInformacionDispositivo.ToString(),
					Datos = datos
				}).ConfigureAwait(false);

				if (respuesta != null && respuesta.Ok)
				{
					PreferencesManager.Preferences.DispositivoSeHaActualizado = false;
					PreferencesManager.Preferences.FechaUltimaActualizacionDispositivo = DateTime.Now;
				}
				else
				{
					// Se marca para volver a ejecutar en la siguiente actualización
					PreferencesManager.Preferences.DispositivoSeHaActualizado = true;
				}
			}
			catch (Exception e)
			{
				// Se marca para volver a ejecutar en la siguiente actualización
				PreferencesManager.Preferences.DispositivoSeHaActualizado = true;
				Logger.LogFatal($"Excepción en {Helper.GetCurrentMethod(nameof(GuardarInformacionDispositivo))}", e, nameof(GuardarInformacionDispositivo));
			}

			return respuesta;
		}

		/// <summary>
		/// The report text is built inside the try, so an exception in GenerarReport is caught as
		/// well. Failures are logged only at debug level, and null is returned. Unlike the other
		/// requests here, this one passes true as a second argument to UseHttpWebApproachAsync.
		/// </summary>
		public static async Task<DataContracts.RespuestaAppDto> LogReport(string texto)
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{
				var datos = GenerarReport(texto);

				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Report.UriTemplate,
					Metodo = Report.Metodo.LogReport.ToString(),
					Datos = datos
				}, true).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				Logger.LogDebug($"Excepción al procesar el report:\n{e}", null, nameof(LogReport));
			}
			return respuesta;
		}

		/// <summary>
		/// Builds newline-separated "Key: value" lines, and a null reached through a ?. chain
		/// prints as empty text. The patient list is added only when Usuarios is non-null, because
		/// string.Join would throw on a null list. For example, users with PacienteId 4, 4 and 9
		/// give "Pacientes en dispositivo: 4,9".
		/// </summary>
		static string GenerarReport(string texto)
		{
			var miPref = PreferencesManager.Preferences;
			var pacienteId = GestorUsuarios.UsuarioLogado?.PacienteId;
			var pacientes = GestorUsuarios.Usuarios?.Select(u => u.PacienteId).Distinct().ToList();

			var datos = $"\nDispositivoId: {PreferencesManager.Preferences?.DispositivoInformacion?.DispositivoId}";
			if (GestorUsuarios.Usuarios != null)
			{
				datos += $"\nPacientes en dispositivo: {string.Join(",", pacientes)}";
			}
				
			// The update date uses a fixed, millisecond-precision invariant-culture format, so it
			// reads the same whatever the device culture. The caller's message and the DebugInfo
			// JSON come last.
			datos += $"\nPacienteId Logado: {pacienteId}" +
			         $"\nPagina: {Navigator.GetCurrentPageType()}" +
			         $"\nTelefono: {PreferencesManager.Preferences?.Telefono}" +
					 $"\nIdioma: {Helper.GetCodigoIdioma()}" +
					 $"\nFabricante: {PreferencesManager.Preferences?.DispositivoInformacion?.DeviceManufacturer}" +
					 $"\nNombre: {PreferencesManager.Preferences?.DispositivoInformacion?.Nombre}" +
					 $"\nModelo: {PreferencesManager.Preferences?.DispositivoInformacion?.DeviceModel}" +
					 $"\nSistemaOperativoId: {PreferencesManager.Preferences?.DispositivoInformacion?.TipoSistemaOperativo}" +
					 $"\nVersionSistemaOperativo: {PreferencesManager.Preferences?.DispositivoInformacion?.VersionSistemaOperativo}" +
					 $"\nBuild: {DeviceManager.GetBuildNumber()}" +
					 $"\nVersionApp: {DeviceManager.GetVersionName()}" +
					 $"\nFecha actualización: {miPref?.FechaActualizacion?.ToString("yyyy-MM-dd HH:mm:ss.fff", Culture.InvariantCulture)}" +
					 $"\nResolucion: {PreferencesManager.Preferences?.DispositivoInformacion?.Resolucion}" +
					 $"\nPermissionStatus_Storage: {miPref?.PermissionStatus_Storage}" +
					 $"\nPermissionStatus_Location: {miPref?.PermissionStatus_Location}" +
	                 $"\nPermissionStatus_Calendar: {miPref?.PermissionStatus_Calendar}" +
	                 $"\nPermissionStatus_PushNotification: {miPref?.PermissionStatus_PushNotification}" +
					 $"\nMensaje:\n{texto}" +
					 $"\nTrazabilidad:\n{DebugInfo.GetJson()}";
			return datos;
		}

		public static async Task<DataContracts.RespuestaAppDto> RegistrarPushToken(string token)
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{				
				// Users with no CentroId are left out.
				var centrosBd = GestorUsuarios.Usuarios?.Where(u => u.CentroId.HasValue).Select(u => u.CentroId.Value).Distinct().ToList()?.ToArray();
				// When no user has a center, no request is sent and null is returned.
				if (centrosBd == null || !centrosBd.Any())
				{
					// Si no se tienen centro bd incluiid en la petición no se va a poder identificar la org en el server
					return respuesta;
				}

				// The token goes out with every distinct center, so users in centers 2, 2 and 8
				// send [2, 8].
				var datos = JsonParser.Serialize(new DataContracts.PushTokenDto
				{
					CentrosBd = centrosBd,
					Token = token
				}, null, nameof(RegistrarPushToken));

				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Report.UriTemplate,
					Metodo = Report.Metodo.RegistrarPushToken.ToString(),
					Datos = datos
				}).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				Logger.LogFatal($"Excepción en {Helper.GetCurrentMethod(nameof(RegistrarPushToken))}", e, nameof(RegistrarPushToken));
			}
			return respuesta;
		}

		/// <summary>
		/// noti is serialized exactly as given, and no null check is made before the request.
		/// </summary>
		public static async Task<DataContracts.RespuestaAppDto> ReportNotificacionPush(NotificacionPushDto noti)
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{
				var datos = JsonParser.Serialize(noti, null, nameof(ReportNotificacionPush));

				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Report.UriTemplate,
					Metodo = Report.Metodo.ReportNotificacionPush.ToString(),
					Datos = datos
				}).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				Logger.LogFatal($"Excepción en {Helper.GetCurrentMethod(nameof(ReportNotificacionPush))}", e, nameof(ReportNotificacionPush));
			}
			return respuesta;
		}
	}
}
