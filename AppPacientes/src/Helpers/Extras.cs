/*
 * Holds static values that one page sets and another reads, as a shared hand-off between screens.
 * Nothing here clears or persists them, so each value stays until some code overwrites it, and any
 * page can read what an earlier page left behind. Callers must set a value before navigating to
 * the page that expects it.
 */
using AppPacientes.Models.Enums;
using DataContracts;
using System;
using System.Collections.Generic;

namespace AppPacientes.Helpers
{
    /// <summary>
    /// Clase que almacen datos temporales entre las diferentes páginas
    /// </summary>
    public static class Extras
    {
        public static string UltimoMensajeError { get; set; }
        public static bool Inicio_FirstRun { get; set; }
        public static TipoAltaPaciente Login_TipoAlta { get; set; }
        public static int Login_TipoUsuario { get; set; }
        public static string Login_Usuario { get; set; }
        public static bool Login_RecordarClave { get; set; }
        public static bool Login_InicioAutomatico { get; set; }
        public static bool Login_MostrarMensajeLogin { get; set; }
        public static Pagina Login_PaginaRedireccion { get; set; }
        public static string MensajeReservaHueco { get; set; }
        /// <summary>
        /// Starts out `null` until something assigns a list.
        /// </summary>
        public static List<PagadorDto> PagadoresAsociadosSinLogin { get; set; }
        public static Pagina PaginaInformacion { get; set; }
        public static bool Contacto_Emergencias { get; set; }
        public static string WebBrowser_TituloPagina { get; set; }
        public static string WebBrowser_Url { get; set; }
        public static bool DispositivoRegistrado { get; set; }
        public static CitaDto CitaEdicion { get; set; }
        public static string CitaParametrosPreseleccionados { get; set; }
        public static Uri AppLinkPendiente { get; set; }
        public static AppLinkDataDto AppLink { get; set; }
    }
}
