using System;
using System.Threading.Tasks;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Resources.ServicioWeb;

namespace AppPacientes.WebServices
{
	/// <summary>
	/// Llamadas comunes que no dependen del usuario logado.
	/// </summary>
	public static class WSComunes
	{
		/// <summary>
		/// Registra la petición de llamada del paciente. Devuelve null si la llamada falla.
		/// </summary>
		public static async Task<DataContracts.RespuestaAppDto> RegistrarCallMe(DataContracts.CallMeDto callMe)
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{
				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = CallMe.UriTemplate,
					Metodo = CallMe.Metodo.RegistrarCallMe.ToString(),
					Datos = JsonParser.Serialize(callMe, null, nameof(RegistrarCallMe))
				}).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				Logger.LogFatal($"Excepción en {nameof(RegistrarCallMe)}", e, nameof(RegistrarCallMe));
			}
			return respuesta;
		}
	}
}
