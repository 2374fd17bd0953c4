using Android.Content;

namespace AppPacientes.Droid
{
    /// <summary>
    /// Contexto con el que se consulta el sistema: la actividad en primer plano o, si no la hay, la aplicación.
    /// </summary>
    public static class CurrentContext
    {
        public static Context GetContext => MainApplication.CurrentContext ?? Android.App.Application.Context;
    }
}
