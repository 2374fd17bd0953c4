/*
 * Drives the patient app end to end on a simulated phone through an AppEnTelefono instance,
 * reading its screen text, the phone's notices and the fake server's state. Each test opens a
 * fresh app with await using, so it is disposed when the test ends, and most tests accept the
 * terms before using the main menu. Steps alternate between an action (tap, type, answer a dialog)
 * and a wait for a page or text, because each action needs the screen it expects to be showing
 * already. Server data is edited directly to set up cases such as a missing licence, a service
 * outage or a changed password.
 */
using AppPacientes.Views;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>
    /// Arranque, términos de uso, menú principal, marco de las páginas con su barra y página de depuración.
    /// </summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class InicioTests
    {
        /// <summary>
        /// Shared by several tests: taps the user icon in the menu bar, logs in as patient 1001 and
        /// waits to be back on the menu, where the user's name then shows.
        /// </summary>
        static void IniciarSesionDesdeElMenu(AppEnTelefono app)
        {
            app.Tocar("ic_usuario.png");
            app.IniciarSesion("1001", "Ana.2024");
            app.EsperarMenu();
        }

        [Fact]
        public async Task Tras_aceptar_los_terminos_el_siguiente_arranque_va_directo_al_menu()
        {
            await using var app = await AppEnTelefono.AbrirAsync();
            app.EsperarPagina(nameof(StartupPage));
            app.AceptarTerminos();

            // Killing and reopening the app checks that acceptance of the terms survives a restart
            // and is not only held in memory.
            app.Telefono.Matar();
            app.Telefono.Abrir();

            // The startup page is expected on every launch; only after it does the app move on,
            // here straight to the menu instead of the terms page.
            app.EsperarPagina(nameof(StartupPage));
            app.EsperarPagina(nameof(MenuPrincipalPage));
        }

        [Fact]
        public async Task Los_terminos_muestran_la_licencia_del_servidor_o_la_propia_y_la_politica_en_el_navegador()
        {
            await using var app = await AppEnTelefono.AbrirAsync();
            app.EsperarPagina(nameof(TerminosUsoPage));

            app.Tocar("Términos de uso");
            app.EsperarTexto("Condiciones de uso de la app de pacientes");
            app.Tocar("Volver");
            app.EsperarPagina(nameof(TerminosUsoPage));

            // With the server's licence HTML cleared, the same link must fall back to the app's
            // own text, so the next expected string differs from the first one.
            app.Servidor.Estado.Datos.Configuracion.LicenciaHtml = null;
            app.Tocar("Términos de uso");
            app.EsperarTexto("Condiciones de uso de la aplicación");
            app.Tocar("Volver");
            app.EsperarPagina(nameof(TerminosUsoPage));

            app.Tocar("Política de privacidad");
            // The policy is not shown inside the app; the phone records a notice that the browser
            // was asked to open a URL containing that path.
            Assert.Contains(app.Telefono.Avisos, a => a.StartsWith("Navegador abre") && a.Contains("politica-privacidad"));
        }

        [Fact]
        public async Task Cada_area_del_menu_abre_su_pagina_o_pide_antes_iniciar_sesion()
        {
            await using var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();

            app.Tocar("Citas");
            app.EsperarPagina(nameof(CitasNoLoginPage));
            app.Atras();
            // Each of these three areas needs a session, so each shows the same dialog and then
            // the login page.
            foreach (var area in new[] { "Mi historial", "Mis documentos", "Mi medicación" })
            {
                app.EsperarTexto("(toque) " + area);
                app.Tocar(area);
                app.EsperarTexto("Para acceder a esta sección es necesario iniciar sesión.");
                app.Responder("Ok");
                app.EsperarPagina(nameof(LoginPage));
                // For the last area the login page is left open, so logging in below is expected
                // to land on Mi medicación, the page that was asked for.
                if (area != "Mi medicación")
                    app.Atras();
            }

            // Tras iniciar sesión se llega a la página pedida.
            app.Tocar("Número de paciente");
            app.Escribir("Número de paciente", "1001");
            app.Intro();
            app.EsperarTexto("Contraseña");
            app.Escribir("Contraseña", "Ana.2024");
            app.Intro();
            app.EsperarPagina(nameof(MiMedicacionPage));
            app.Atras();

            // Screen lines prefixed "(toque)" are tappable elements; waiting for the entry makes
            // sure the menu is ready before tapping it.
            app.EsperarTexto("(toque) Citas");
            app.Tocar("Citas");
            app.EsperarPagina(nameof(MisCitasPage));
            app.Atras();
            app.EsperarTexto("(toque) Sala de espera");
            app.Tocar("Sala de espera");
            app.EsperarPagina(nameof(SalaDeEspera));
            app.Atras();
            app.EsperarTexto("(toque) Pedir ambulancia");
            app.Tocar("Pedir ambulancia");
            // Even with a session, asking for an ambulance needs a validated mobile phone, so the
            // app routes to SMS validation first.
            app.EsperarTexto("Su teléfono móvil no está validado.");
            app.Responder("Ok");
            app.EsperarPagina(nameof(ValidacionSMSPage));

            // Validar el teléfono desde Configuración vuelve a esa misma página, no abre otra encima.
            app.Tocar("ic_configuracion.png");
            app.EsperarPagina(nameof(ConfiguracionPage));
            app.Tocar("Validar teléfono móvil");
            app.EsperarPagina(nameof(ValidacionSMSPage));
            app.Atras();
            app.EsperarPagina(nameof(MenuPrincipalPage));
        }

        [Fact]
        public async Task Al_abrir_el_menu_se_registran_el_dispositivo_y_con_un_usuario_su_token()
        {
            await using var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            // The device must appear on the server with an installation date of today; the
            // null-conditional on Info lets entries without that data simply not match.
            app.EsperarServidor(e => e.Dispositivos.Values.Any(d => d.Info?.FechaInstalacion.Date == DateTime.Today),
                "El servidor no tiene el dispositivo con su fecha de instalación");

            // El token se registra para los usuarios guardados.
            IniciarSesionDesdeElMenu(app);
            // The phone's messaging token is read after login and must then show up on one of the
            // server's device entries.
            var token = app.Telefono.TokenMensajeria();
            app.EsperarServidor(e => e.Dispositivos.Values.Any(d => d.Token == token), "El servidor no tiene el token del dispositivo");
        }

        [Fact]
        public async Task Con_el_servicio_no_disponible_el_menu_muestra_el_mensaje_y_cierra_la_app()
        {
            await using var app = await AppEnTelefono.AbrirAsync();
            app.EsperarPagina(nameof(TerminosUsoPage));
            // Set while the terms page is still open, so the outage message is already in place
            // when accepting leads on to the menu.
            app.Servidor.Estado.Datos.Configuracion.ServicioNoDisponible = "Servicio en mantenimiento.";

            app.Tocar("Aceptar");

            app.EsperarTexto("Servicio en mantenimiento.");
            app.Responder("Ok");
            // Dismissing the outage dialog must end with the phone recording that the app closed.
            Assert.Contains("La app se ha cerrado", app.Telefono.Avisos);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task Al_arrancar_se_vuelve_a_iniciar_la_sesion_guardada_si_el_servidor_la_acepta(bool claveCambiada)
        {
            await using var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            IniciarSesionDesdeElMenu(app);
            Assert.Contains("Ana García López", app.Pantalla);
            // The server state is locked while the password changes, as other tests do when
            // editing it while the app is running.
            if (claveCambiada)
                lock (app.Servidor.Estado)
                    app.Servidor.Estado.Datos.Pacientes.Single(p => p.PacienteId == 1001).Password = "Otra.2025";

            app.Telefono.Matar();
            app.Telefono.Abrir();
            app.EsperarPagina(nameof(MenuPrincipalPage));
            app.EsperarTexto("(toque) Citas");

            // With the old password the saved session is restored and the name shows; with the
            // changed one the menu still opens but without the name.
            Assert.Equal(!claveCambiada, app.Pantalla.Contains("Ana García López"));
        }

        [Fact]
        public async Task La_barra_y_la_cabecera_abren_sus_paginas_y_la_barra_sigue_al_volver()
        {
            await using var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();

            app.Tocar("ic_telefono.png");
            app.EsperarPagina(nameof(ContactoPage));
            app.Atras();
            app.EsperarPagina(nameof(MenuPrincipalPage));
            app.Tocar("ic_configuracion.png");
            app.EsperarPagina(nameof(ConfiguracionPage));
            app.Tocar("Configuración"); // el título vuelve atrás
            app.EsperarPagina(nameof(MenuPrincipalPage));
            // The bar icon still being tappable after going back shows the bar is present on the
            // page reached by back navigation.
            Assert.Contains("(toque) ic_configuracion.png", app.Pantalla);

            IniciarSesionDesdeElMenu(app);
            app.Tocar("Ana García López");
            app.EsperarPagina(nameof(GestionUsuariosPage));
            // User management lists the saved user as patient number followed by full name.
            Assert.Contains("1001 Ana García López", app.Pantalla);
        }

        [Fact]
        public async Task La_pagina_de_depuracion_abre_sus_enlaces_de_prueba()
        {
            await using var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();

            app.Tocar("Debug");
            app.EsperarPagina(nameof(DebugTestPage));
            app.Tocar("Cita RX");
            // Takes the URL from the latest browser notice by cutting off its fixed prefix.
            var enlace = app.Telefono.Avisos.Last(a => a.StartsWith("Navegador abre ")).Substring("Navegador abre ".Length);
            Assert.Contains("ReferenciaId=F0FAA99D-0C42-4A26-B3C8-91BBFCF60A1A", enlace);

            // Android da el enlace a la app que lo declara, como un App Link.
            app.Telefono.Enlace(enlace);
            // Opening that link on the phone must lead back into the app, to the authorization
            // test page with its warning text.
            app.EsperarPagina(nameof(CitasPruebaAutorizacionPage));
            app.EsperarTexto("Aviso de claustrofobia");
        }
    }
}
