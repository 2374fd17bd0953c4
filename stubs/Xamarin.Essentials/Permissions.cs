// Stand-in for Xamarin.Essentials.Permissions (Android): each permission checks its Android permissions with
// ContextCompat and asks for the missing ones through the current activity.
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;
using AndroidX.Core.Content;

namespace Xamarin.Essentials
{
    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            protected abstract string[] RequiredPermissions { get; }

            /// <summary>
            /// Xamarin.Essentials throws PermissionException for a permission not declared in the
            /// manifest; this stub never checks the manifest and only asks ContextCompat.
            /// </summary>
            public Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(
                RequiredPermissions.All(p => ContextCompat.CheckSelfPermission(Platform.AppContext, p) == Permission.Granted)
                    ? PermissionStatus.Granted : PermissionStatus.Denied);

            public async Task<PermissionStatus> RequestAsync()
            {
                if (await CheckStatusAsync().ConfigureAwait(false) == PermissionStatus.Granted)
                    return PermissionStatus.Granted;
                var resultados = await Platform.PedirPermisos(RequiredPermissions).ConfigureAwait(false);
                return resultados.All(r => r == Permission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied;
            }
        }

        public class CalendarRead : BasePermission
        {
            protected override string[] RequiredPermissions => new[] { "android.permission.READ_CALENDAR" };
        }

        public class CalendarWrite : BasePermission
        {
            protected override string[] RequiredPermissions => new[] { "android.permission.WRITE_CALENDAR" };
        }

        /// <summary>Android no tiene permiso de recordatorios: siempre concedido.</summary>
        public class Reminders : BasePermission
        {
            protected override string[] RequiredPermissions => new string[0];
        }

        public class LocationWhenInUse : BasePermission
        {
            protected override string[] RequiredPermissions => new[] { "android.permission.ACCESS_COARSE_LOCATION", "android.permission.ACCESS_FINE_LOCATION" };
        }

        public class StorageWrite : BasePermission
        {
            protected override string[] RequiredPermissions => new[] { "android.permission.WRITE_EXTERNAL_STORAGE" };
        }
    }
}
