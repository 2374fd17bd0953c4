/*
 * Sends requests to the Pasarela service, each carrying an AppLinkDataDto serialized to JSON that
 * holds GestorUsuarios.UsuarioLogado. ProcesarAppLink adds the given url, while
 * ObtenerPlantillasPreparaciones sends only the user. Both return the raw response, or null after
 * logging when anything throws, serialization included.
 */
using System;
using System.Threading.Tasks;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Resources.ServicioWeb;

namespace AppPacientes.WebServices
{
	public static class WSPasarela
	{
		public static async Task<DataContracts.RespuestaAppDto> ProcesarAppLink(string url)
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{
				// Neither url nor the logged-in user is checked here; both go into the payload as
				// they are.
				var data = new DataContracts.AppLinkDataDto
				{
					Url = url,
					Paciente = GestorUsuarios.UsuarioLogado,
				};

				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Pasarela.UriTemplate,
					Metodo = Pasarela.Metodo.ProcesarAppLink.ToString(),
					Datos = JsonParser.Serialize(data,null,nameof(ProcesarAppLink))
				}).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				// The url is written into the fatal log message so the failing link can be traced.
				Logger.LogFatal($"Excepción al procesar el app link: {url}", e, nameof(ProcesarAppLink));
			}
			return respuesta;
		}

		public static async Task<DataContracts.RespuestaAppDto> ObtenerPlantillasPreparaciones()
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{
				// Url is left unset, so this payload carries only the patient.
				var data = new DataContracts.AppLinkDataDto
				{
					Paciente = GestorUsuarios.UsuarioLogado,
				};

				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Pasarela.UriTemplate,
					Metodo = Pasarela.Metodo.ObtenerPlantillasPreparaciones.ToString(),
					Datos = JsonParser.Serialize(data,null,nameof(ObtenerPlantillasPreparaciones))
				}).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				Logger.LogFatal($"Excepción en {nameof(ObtenerPlantillasPreparaciones)}", e, nameof(ObtenerPlantillasPreparaciones));
			}
			return respuesta;
		}
	}
}
