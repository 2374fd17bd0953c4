namespace AppPacientes.Models.Enums
{
    public enum Pagina
    {
#pragma warning disable CA1069 // Enums should not have duplicate values
        /// <summary>
        /// None is 0, so an uninitialised Pagina field reads as None.
        /// </summary>
        None,
#pragma warning restore CA1069 // Enums should not have duplicate values
        Splash,
        TerminosDeUso,
        /// <summary>
        /// The page values are implicit and follow declaration order. Inserting a page shifts the
        /// numbers of all pages after it.
        /// </summary>
        Login,
        LoginRecordarClave,
        LoginAltaUsuario,
        ModificarPassword,
        MenuPrincipal,
        SalaDeEspera,
        PedirAmbulancia,
        PedirAmbulanciaEstado,
        ListaCentrosTelefonos,
        CitasNoLogin,
        CitasParametros,
        CitasMisCitas,
        CitasPedirCitaCalendario,
        CitasPedirCitaHoras,
        CitasDetalleCita,
        EdicionCita,
        CitasPruebaAutorizacion, // Permite autorizar a la aplicación el acceso a las citas de un paciente (consentimiento) 
        ValidacionSMS,
        MiHistorial,
        MisDocumentos,
        MiMedicacion,
        MiMedicacionHoras,
        MiMedicacionTomas,
        GestionUsuarios,
        Contacto,
        Configuracion,
        InformacionLicencia,
        NavegadorWeb, // Página contenedora para mostrar páginas de la web cuando no pretendemos que lleve un control de navegación. 
        DebugTest // Temporal, solo para realizar pruebas.
    }
}
