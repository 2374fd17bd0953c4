// Stand-in for AndroidX.Core.Content.ContextCompat: the app's runtime permission grants.
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => Dispositivo.Permisos.Comprobar(permission);
    }
}
