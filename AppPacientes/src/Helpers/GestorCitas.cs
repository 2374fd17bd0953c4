/*
 * Asks the appointments web service to release the slots reserved in the saved appointment data,
 * and clears them locally once the server confirms.
 */
using AppPacientes.Debug;
using AppPacientes.WebServices;
using System;
using System.Threading.Tasks;

namespace AppPacientes.Helpers
{
    public static class GestorCitas
    {
        public static async Task LiberarHuecosReservados()
        {
            if (PreferencesManager.CitaDatos?.HuecosReservados != null)
            {
                try
                {
                    var respuesta = await WSCitas.LiberarHuecosReservados(PreferencesManager.CitaDatos?.HuecosReservados);
                    // The local list is kept when the response is missing or not OK, so a later
                    // call can retry.
                    if (respuesta != null && respuesta.Ok)
                        PreferencesManager.CitaDatos.HuecosReservados = null;
                }
                catch (Exception ex)
                {
                    Logger.LogDebug("Excepción al liberar huecos reservados", ex, nameof(LiberarHuecosReservados));
                }
            }
        }
    }
}
