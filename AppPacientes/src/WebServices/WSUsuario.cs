using System.Threading.Tasks;
using AppPacientes.Helpers;
using AppPacientes.Resources.ServicioWeb;

namespace AppPacientes.WebServices
{
	/// <summary>
	/// Llamadas al servicio de usuarios (Usuario.svc). Devuelven null cuando la llamada falla.
	/// </summary>
	public static class WSUsuario
	{
		public static Task<DataContracts.RespuestaAppDto> LoginUsuario(DataContracts.PacienteDto paciente)
		{
			return Enviar(Usuario.Metodo.LoginUsuario, paciente, true);
		}

		public static Task<DataContracts.RespuestaAppDto> ObtenerInformacionUsuario(DataContracts.PacienteDto paciente)
		{
			return Enviar(Usuario.Metodo.ObtenerInformacionUsuario, paciente, true);
		}

		/// <summary>
		/// Sin usuario logado (restauración desde el enlace del correo) la petición va como pública.
		/// </summary>
		public static Task<DataContracts.RespuestaAppDto> ActualizarPasswordUsuario(DataContracts.ActualizarPasswordDto actualizarPassword)
		{
			return Enviar(Usuario.Metodo.ActualizarPasswordUsuario, actualizarPassword, GestorUsuarios.UsuarioLogado == null);
		}

		public static Task<DataContracts.RespuestaAppDto> AltaPaciente(DataContracts.AltaPacienteDTO formularioAlta)
		{
			return Enviar(Usuario.Metodo.AltaPaciente, formularioAlta, true);
		}

		private static Task<DataContracts.RespuestaAppDto> Enviar(Usuario.Metodo metodo, object datos, bool esPublico)
			=> ServiceHandler.EnviarAsync(Usuario.UriTemplate, metodo.ToString(), datos, esPublico);
	}
}
