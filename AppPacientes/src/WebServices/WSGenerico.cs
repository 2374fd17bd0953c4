/*
 * Sends two public requests to the Generico service. Neither carries a Datos payload, and each
 * takes its method name from Generico.Metodo and returns the response from
 * ServiceHandler.UseHttpWebApproachAsync unchanged. A thrown exception is logged as fatal and the
 * method returns null, so callers must check for null as well as for the response status.
 */
using System;
using System.Threading.Tasks;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Resources.ServicioWeb;

namespace AppPacientes.WebServices
{
	public static class WSGenerico
	{
		public static async Task<DataContracts.RespuestaAppDto> ObtenerDocumentosIdentificacion()
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{
				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Generico.UriTemplate,
					Metodo = Generico.Metodo.ObtenerDocumentosIdentificacion.ToString()
				}).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				Logger.LogFatal("Excepción al obtener los tipos de documentos de identificación", e, nameof(ObtenerDocumentosIdentificacion));
			}
			return respuesta;
		}

		public static async Task<DataContracts.RespuestaAppDto> ObtenerMensajesOnline()
		{
			DataContracts.RespuestaAppDto respuesta = null;
			try
			{
				respuesta = await ServiceHandler.UseHttpWebApproachAsync(new DataContracts.PeticionAppDto
				{
					EsPublico = true,
					Servicio = Generico.UriTemplate,
					Metodo = Generico.Metodo.ObtenerMensajesOnline.ToString()
				}).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				Logger.LogFatal("Excepción al obtener los mensajes relacionados con el portal online", e, nameof(ObtenerMensajesOnline));
			}
			return respuesta;
		}
	}
}
