/*
 * Wraps public requests to the configuration service. Each method builds a PeticionAppDto with
 * EsPublico set, Configuracion.UriTemplate and a method name from Configuracion.Metodo, then
 * awaits ServiceHandler.UseHttpWebApproachAsync. Exceptions are logged and swallowed, so callers
 * receive the raw RespuestaAppDto or null. ObtenerInformacionContacto also stores the parsed
 * contact data in PreferencesManager.Preferences and persists it. ActualizarIdioma sends the
 * current language code together with the centers of the users held by GestorUsuarios.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Resources.ServicioWeb;

namespace AppPacientes.WebServices
{
	public static class WSConfiguracion
	{
		static AppManager _appManager => AppManager.Instance;
		/// <summary>
		/// Unlike the other calls, a failure here does not yield null. The catch returns a response
		/// whose CodigoRespuesta is Ok, so callers see the service as available whenever the
		/// request throws.
		/// </summary>
		public static async Task<DataContracts.RespuestaAppDto> EstaServicioAppDisponible()
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{
				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Configuracion.UriTemplate,
					Metodo = Configuracion.Metodo.EstaServicioAppDisponible.ToString()
				}).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				Logger.LogFatal("Excepción al procesar EstaServicioAppDisponible", e, nameof(EstaServicioAppDisponible));

				respuesta = new DataContracts.RespuestaAppDto
				{
					CodigoRespuesta = (int)DataContracts.CodigoRespuestaApp.Ok
				};
			}
			return respuesta;
		}

		public static async Task<DataContracts.RespuestaAppDto> ObtenerLicenciaApp()
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{
				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Configuracion.UriTemplate,
					Metodo = Configuracion.Metodo.ObtenerLicenciaApp.ToString()
				}).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				Logger.LogFatal($"Excepción al procesar {Helper.GetCurrentMethod(nameof(ObtenerLicenciaApp))}", e, nameof(ObtenerLicenciaApp));
			}

			return respuesta;
		}

		public static async Task<DataContracts.RespuestaAppDto> ObtenerInformacionContacto()
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{
				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Configuracion.UriTemplate,
					Metodo = Configuracion.Metodo.ObtenerInformacionContacto.ToString()
				}).ConfigureAwait(false);

				// Contact data is parsed only from a successful response. A null or non-Ok
				// response is returned unchanged, and the stored preferences are left as they
				// were.
				if (respuesta != null && respuesta.Ok)
				{
					var info = JsonParser.Deserialize<DataContracts.InformacionContactoDto>(respuesta.DatosRespuesta, nameof(ObtenerInformacionContacto));
					if (info != null)
					{
						// ContactoInfo is assigned before the blank fields below get their fixed
						// fallback values. The preferences are saved only after those fallbacks
						// and the call-center hour update have run.
						PreferencesManager.Preferences.ContactoInfo = info;

						if (string.IsNullOrWhiteSpace(info.Email))
						{
							info.Email = "info@jallanex.com";
						}

						if (string.IsNullOrWhiteSpace(info.UrlContacto))
						{
							info.UrlContacto = "https://contacto.jallanex.com/";
						}

						if (string.IsNullOrWhiteSpace(info.Telefono))
						{
							info.Telefono = "900000000";
						}

						if (string.IsNullOrWhiteSpace(info.HoraInicioCallCenter))
						{
							info.HoraInicioCallCenter = "08:00";
						}

						if (string.IsNullOrWhiteSpace(info.HoraFinCallCenter))
						{
							info.HoraFinCallCenter = "20:00";
						}

						// Both awaits use ConfigureAwait(true) and resume on the captured context,
						// unlike the request above. ActualizaHorasCallCenter runs after the
						// call-center hours have their fallbacks, and then the preferences are
						// saved under TipoPreferencia.Preferencias.
						await PreferencesManager.ActualizaHorasCallCenter().ConfigureAwait(true);
						await PreferencesManager.SavePreference(Models.Enums.TipoPreferencia.Preferencias, nameof(ObtenerInformacionContacto)).ConfigureAwait(true);
					}
				}
			}
			catch (Exception e)
			{
				Logger.LogFatal($"Excepción al procesar {Helper.GetCurrentMethod(nameof(ObtenerInformacionContacto))}", e, nameof(ObtenerInformacionContacto));
			}

			return respuesta;
		}

		public static async Task<DataContracts.RespuestaAppDto> ActualizarIdioma()
		{
			DataContracts.RespuestaAppDto respuesta = null;

			try
			{
				// With no users loaded, no request is sent and null is returned.
				if (GestorUsuarios.Usuarios == null || !GestorUsuarios.Usuarios.Any())
				{
					return respuesta;
				}

				// Duplicate centers collapse to one entry: users in centers 3, 3 and 5 send [3,
				// 5].
				var centrosBd = GestorUsuarios.Usuarios?.Select(u => u.CentroId.Value).Distinct().ToArray();
				var datos = JsonParser.Serialize(new DataContracts.ActualizarIdiomaDto
				{
					IdiomaISO = Helper.GetCodigoIdioma(),
					DispositivoId = DeviceManager.GetDeviceId(),
					ListaCentrosBD = centrosBd,
				}, null, nameof(ActualizarIdioma));

				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Configuracion.UriTemplate,
					Metodo = Configuracion.Metodo.ActualizarIdioma.ToString(),
					Datos = datos
				}).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				Logger.LogFatal($"Excepción al procesar {Helper.GetCurrentMethod(nameof(ActualizarIdioma))}", e, nameof(ActualizarIdioma));
			}

			return respuesta;
		}
	}
}
