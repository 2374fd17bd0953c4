/*
 * Keeps three fixed arrays of Pagina values, and a page's presence in each one hides the group of
 * controls that array's summary names. The arrays are separate, so a page may be in any mix of
 * them, and a new page shows every control until it is added where needed. readonly stops the
 * arrays from being replaced, but their elements can still be overwritten at run time.
 */
using AppPacientes.Models.Enums;

namespace AppPacientes.Resources.Constantes
{
    public static class ParametroPagina
    {
        #region Paginas con configuración por página

        /// <summary>
        /// Conjunto de páginas para las cuales oculta los siguientes controles:
        ///  - FooterPagina
        /// </summary>
        public static readonly Pagina[] PaginasSinBotones =
        {
            Pagina.None,
            Pagina.InformacionLicencia,
            Pagina.Configuracion,
            Pagina.ModificarPassword,
            Pagina.TerminosDeUso,
            Pagina.SalaDeEspera,
            Pagina.GestionUsuarios,
            Pagina.Login,
            Pagina.LoginAltaUsuario,
            Pagina.LoginRecordarClave,
            Pagina.CitasParametros,
            Pagina.CitasNoLogin,
            Pagina.CitasPedirCitaCalendario,
            Pagina.CitasPedirCitaHoras,
            Pagina.CitasDetalleCita,
            Pagina.EdicionCita,
            Pagina.NavegadorWeb
        };

        /// <summary>
        /// Conjunto de páginas para las cuales oculta los siguientes controles:
        ///  - Etiqueta con el nombre del usuario logado
        /// </summary>
        public static readonly Pagina[] PaginasSinNombreUsuario =
        {
            Pagina.TerminosDeUso,
            Pagina.GestionUsuarios,
            Pagina.Login,
            Pagina.LoginAltaUsuario,
            Pagina.ListaCentrosTelefonos,
            Pagina.SalaDeEspera,
            Pagina.LoginRecordarClave,
            Pagina.Configuracion,
            Pagina.ModificarPassword,
            Pagina.NavegadorWeb,
            Pagina.CitasParametros,
            Pagina.CitasPedirCitaCalendario,
            Pagina.CitasPedirCitaHoras,
            Pagina.CitasDetalleCita,
            Pagina.EdicionCita
        };

        /// <summary>
        /// Conjunto de páginas para las cuales oculta los siguientes controles:
        ///  - CerrarSesion
        ///  - Avatar
        ///  - Empresa
        /// </summary>
        public static readonly Pagina[] PaginasSinLogin =
        {
            Pagina.InformacionLicencia,
            Pagina.Login,
            Pagina.LoginRecordarClave,
            Pagina.LoginAltaUsuario,
            Pagina.TerminosDeUso,
            Pagina.InformacionLicencia,
            Pagina.GestionUsuarios,
            Pagina.MenuPrincipal,
            Pagina.SalaDeEspera,
            Pagina.PedirAmbulancia,
            Pagina.PedirAmbulanciaEstado,
            Pagina.ListaCentrosTelefonos,
            Pagina.Contacto,
            Pagina.Configuracion,
            Pagina.NavegadorWeb,
            Pagina.ValidacionSMS,
            Pagina.DebugTest,
            Pagina.ModificarPassword,
            Pagina.CitasParametros,
            Pagina.CitasPedirCitaCalendario,
            Pagina.CitasPedirCitaHoras,
            Pagina.CitasDetalleCita,
            Pagina.CitasNoLogin,
            Pagina.EdicionCita
        };

        #endregion
    }
}
