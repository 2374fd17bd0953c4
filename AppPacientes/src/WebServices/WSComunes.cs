using System.Threading.Tasks;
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
		public static Task<DataContracts.RespuestaAppDto> RegistrarCallMe(DataContracts.CallMeDto callMe)
			=> ServiceHandler.EnviarAsync(CallMe.UriTemplate, CallMe.Metodo.RegistrarCallMe.ToString(), callMe, true);
	}
}
