using System;
using System.Threading.Tasks;
using AppPacientes.Debug;
using AppPacientes.Models.Enums;
using AppPacientes.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppPacientes.Helpers
{
	public static class PermissionManager
	{
		/// <summary>
		/// Exceptions are logged and count as not allowed.
		/// </summary>
		public static async Task<bool> TienePermisoNotificaciones()
		{
			try
			{
				return await CheckPermission(Permiso.PushNotification).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				Logger.LogDebug("Excepción al comprobar los permisos de notificacion push", ex, nameof(TienePermisoNotificaciones));				
			}

			return false;
		}

		/// <summary>
		/// Permissions not listed here, such as PushNotification, return the enum's default value.
		/// That value is not Granted, so a request reports it as denied.
		/// </summary>
		private static async Task<PermissionStatus> GetPermissionStatus(Permiso permiso)
		{
			switch (permiso)
			{
				case Permiso.Location:
					return await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

				case Permiso.Calendar:
					// The write status is read but ignored; the result depends only on read
					// access.
					_ = await Permissions.CheckStatusAsync<Permissions.CalendarWrite>();
					return await Permissions.CheckStatusAsync<Permissions.CalendarRead>();

				case Permiso.Reminders:
					return await Permissions.CheckStatusAsync<Permissions.Reminders>();

				case Permiso.Storage:
					return await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

				default:
					return default(PermissionStatus);
			}
		}

		private static async Task<PermissionStatus> RequestPermissionAsync(Permiso permiso)
		{
			switch (permiso)
			{
				case Permiso.Location:
					return await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

				case Permiso.Calendar:
					// Both calendar permissions are requested, but only the read result decides
					// whether access is granted.
					_ = await Permissions.RequestAsync<Permissions.CalendarWrite>();
					return await Permissions.RequestAsync<Permissions.CalendarRead>();

				case Permiso.Reminders:
					return await Permissions.RequestAsync<Permissions.Reminders>();

				case Permiso.Storage:
					return await Permissions.RequestAsync<Permissions.StorageWrite>();

				default:
					return default(PermissionStatus);
			}
		}

		/// <summary>
		/// Comprueba un permiso. En caso de no tenerlo concedido, lo pide al usuario.
		/// </summary>
		/// <param name="permiso">El permiso a comprobar y pedir en caso de no tener concedido.</param>
		public static async Task<bool> CheckAndRequestPermission(Permiso permiso)
		{
			bool allowed = await CheckPermission(permiso);

			if (!allowed)
			{
				allowed = await RequestPermission(permiso);
			}

			return allowed;
		}

		/// <summary>
		/// Comprueba si tenemos un permiso concedido.
		/// </summary>
		/// <param name="permiso">El permiso que deseamos comprobar.</param>
		public static async Task<bool> CheckPermission(Permiso permiso)
		{
			bool allowed = false;

			try
			{
				Logger.LogDebug("CheckPermission: comprobando permiso " + permiso.ToString(), null, nameof(CheckPermission));

				if (permiso == Permiso.PushNotification)
				{
					// Push notifications do not go through Essentials. The enum's numeric value is
					// passed to the platform service.
					allowed = DependencyService.Get<IDeviceInfo>().CheckPermission((int)permiso);
				}
				else
				{
					var status = await GetPermissionStatus(permiso);
					allowed = status == PermissionStatus.Granted;

					UpdatePermissionPreference(permiso, status.ToString());
				}

				Logger.LogDebug("CheckPermission: allowed = " + allowed.ToString(), null, nameof(CheckPermission));
			}
			catch (Exception ex)
			{
				Logger.LogFatal("Excepcion al obtener permisos de: " + permiso.ToString(), ex, nameof(CheckPermission));
			}

			return allowed;
		}

		/// <summary>
		/// En caso de no tener concedido el permiso, lo solicita al usuario.
		/// </summary>
		/// <param name="permiso">El permiso solicitado, según la clase Permisos.Permiso.</param>
		public static async Task<bool> RequestPermission(Permiso permiso)
		{
			bool granted = false;
			try
			{
				Logger.LogDebug("RequestPermission: pidiendo permiso " + permiso.ToString(), null, nameof(RequestPermission));

				var status = await RequestPermissionAsync(permiso);
				granted = status == PermissionStatus.Granted;

				if (granted && permiso == Permiso.Calendar)
				{
					// Al pedir el permiso para el calendario, también pedimos el de recordatorios.
					// Calendar counts as granted only if Reminders is also granted; that status is
					// saved under Calendar.
					status = await RequestPermissionAsync(Permiso.Reminders);
					granted = status == PermissionStatus.Granted;
				}

				UpdatePermissionPreference(permiso, status.ToString());
				
				Logger.LogDebug("RequestPermission: granted = " + granted.ToString(), null, nameof(RequestPermission));
			}
			catch (Exception ex)
			{
				Logger.LogFatal("Excepcion en RequestPermission de: " + permiso.ToString(), ex, nameof(RequestPermission));
			}

			return granted;
		}

		/// <summary>
		/// Actualiza la preferencia del permiso indicado.
		/// </summary>
		/// <param name="permiso">Permiso a actualizar</param>
		/// <param name="estado">Estado actual de permiso</param>
		private static void UpdatePermissionPreference(Permiso permiso, string estado)
		{
			var preferences = PreferencesManager.Preferences;

			// Reminders and any other value fall through without saving.
			switch (permiso)
			{
				case Permiso.Location:
					preferences.PermissionStatus_Location = estado;
					break;

				case Permiso.Calendar:
					preferences.PermissionStatus_Calendar = estado;
					break;

				case Permiso.PushNotification:
					preferences.PermissionStatus_PushNotification = estado;
					break;

				case Permiso.Storage:
					preferences.PermissionStatus_Storage = estado;
					break;
			}
		}
	}
}
