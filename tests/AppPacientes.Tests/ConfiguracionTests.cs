/*
 * Exercises the settings page with and without a session: the language, the two server-backed
 * switches, notifications, legal pages, version and the password change. AbrirAsync starts every
 * test on ConfiguracionPage after the page's values have loaded. The switch values are read from
 * the rendered screen by Interruptor, and the tests compare them with the patient record held by
 * the server, which they also change directly. One test removes the patient on the server, so that
 * the server refuses the change and the switch is seen to revert.
 */
using AppPacientes.Views;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>
    /// Configuración: idioma, recordatorios por correo y encuestas, notificaciones, páginas legales y versión.
    /// </summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class ConfiguracionTests
    {
        /// <summary>Instalación nueva con los términos aceptados; con sesión, la de Ana García (1001).</summary>
        static async Task<AppEnTelefono> AbrirAsync(bool conSesion)
        {
            var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            if (conSesion)
            {
                // The user icon opens the login page, and after it the menu is shown again.
                app.Tocar("ic_usuario.png");
                app.IniciarSesion("1001", "Ana.2024");
                app.EsperarMenu();
            }
            app.Tocar("ic_configuracion.png");
            app.EsperarPagina(nameof(ConfiguracionPage));
            // Como un usuario, espera a que la página lea sus valores del servidor: mientras, no cambia el idioma.
            app.EsperarSinTexto("(cargando...)");
            return app;
        }

        /// <summary>Espera a que el interruptor que sigue a la etiqueta muestre el valor ("sí" o "no").</summary>
        static void EsperarInterruptor(AppEnTelefono app, string etiqueta, string valor) =>
            app.Esperar(() => Interruptor(app.Pantalla, etiqueta) == valor, $"El interruptor de «{etiqueta}» no muestra «{valor}»");

        /// <summary>
        /// Finds the first line containing the label and returns the last word of the next line.
        /// For example, a label line followed by "  (interruptor) sí" yields "sí". The result is
        /// null when the label is absent or sits on the last line.
        /// </summary>
        static string Interruptor(string pantalla, string etiqueta)
        {
            var lineas = pantalla.Split('\n');
            var i = Array.FindIndex(lineas, l => l.Contains(etiqueta));
            return i < 0 || i + 1 >= lineas.Length ? null : lineas[i + 1].Trim().Split(' ').Last();
        }

        [Fact]
        public async Task Cambiar_el_idioma_avisa_al_servidor_y_recarga_la_app_en_ese_idioma()
        {
            await using var app = await AbrirAsync(conSesion: true);

            app.Elegir("Idioma", "English");
            // The page title switching to "Home" shows the app was reloaded in English.
            app.EsperarPagina("Home");
            // The server keeps the language per device, and English is sent as "gb".
            app.EsperarServidor(e => e.Dispositivos.Values.Any(d => d.Idioma == "gb"), "El servidor no sabe del inglés");
            app.EsperarTexto("(toque) My medication");

            app.Tocar("ic_configuracion.png");
            app.EsperarPagina("Settings");
            app.EsperarSinTexto("(cargando...)");
            app.Elegir("Language", "Español");
            app.EsperarPagina("Inicio");
            app.EsperarServidor(e => e.Dispositivos.Values.Any(d => d.Idioma == "es"), "El servidor no sabe del español");
        }

        [Fact]
        public async Task Los_interruptores_muestran_los_valores_del_servidor_y_los_cambian_en_el_servidor()
        {
            await using var app = await AbrirAsync(conSesion: true);
            EsperarInterruptor(app, "Recordatorio de citas por e-mail", "sí");
            EsperarInterruptor(app, "Recibir encuestas", "sí");

            app.Tocar("interruptor"); // el del recordatorio por correo
            // Tapping the label also toggles its switch; both settings must reach the server as
            // false.
            app.Tocar("Recibir encuestas");
            app.EsperarServidor(e => !e.Paciente(1001).AvisoCitasEmail && !e.Paciente(1001).RecibirEncuestas, "El servidor no tiene los cambios");

            // The survey flag is set back on the server under the state's lock, and reopening the
            // page must show it as "sí" while the email reminder stays "no".
            lock (app.Servidor.Estado)
                app.Servidor.Estado.Paciente(1001).RecibirEncuestas = true;
            app.Atras();
            app.Tocar("ic_configuracion.png");
            app.EsperarPagina(nameof(ConfiguracionPage));
            EsperarInterruptor(app, "Recibir encuestas", "sí");
            Assert.Equal("no", Interruptor(app.Pantalla, "Recordatorio de citas por e-mail"));
        }

        [Fact]
        public async Task Si_el_servidor_rechaza_el_cambio_el_interruptor_vuelve_y_se_ve_su_mensaje()
        {
            await using var app = await AbrirAsync(conSesion: true);
            EsperarInterruptor(app, "Recordatorio de citas por e-mail", "sí");
            // With patient 1001 removed, the server answers any change with "Paciente no
            // encontrado."
            lock (app.Servidor.Estado)
                app.Servidor.Estado.Datos.Pacientes.RemoveAll(p => p.PacienteId == 1001);

            app.Tocar("Recordatorio de citas por e-mail");

            app.EsperarTexto("Paciente no encontrado.");
            app.Responder("Ok");
            // The refused change puts the switch back to its earlier value.
            EsperarInterruptor(app, "Recordatorio de citas por e-mail", "sí");

            // Lo mismo con las encuestas: vuelve una vez, sin reenviar el estado contrario (otro aviso).
            app.Tocar("Recibir encuestas");
            app.EsperarTexto("Paciente no encontrado.");
            app.Responder("Ok");
            EsperarInterruptor(app, "Recibir encuestas", "sí");
            // Once the phone is quiet, no second warning may remain: the revert must not itself
            // send the opposite value and be refused again.
            app.Telefono.EsperarQuieto();
            Assert.DoesNotContain("Paciente no encontrado.", app.Pantalla);
        }

        [Fact]
        public async Task Notificaciones_terminos_privacidad_legal_version_y_cambio_de_clave_sin_sesion()
        {
            await using var app = await AbrirAsync(conSesion: false);
            // Without a session, the page shows the phone's messaging token.
            Assert.Contains(app.Telefono.TokenMensajeria(), app.Pantalla);

            app.Tocar("Configurar notificaciones");
            // Notification settings open the phone's settings for the app, and both legal pages
            // open in the external browser.
            Assert.Contains(app.Telefono.Avisos, a => a.StartsWith("Ajustes del teléfono para la app"));
            app.Tocar("Política de privacidad");
            app.Tocar("Aviso legal");
            Assert.Contains(app.Telefono.Avisos, a => a.StartsWith("Navegador abre") && a.Contains("politica-privacidad"));
            Assert.Contains(app.Telefono.Avisos, a => a.StartsWith("Navegador abre") && a.Contains("aviso-legal"));

            app.Tocar("Versión");
            app.EsperarTexto("Desarrollo");
            app.Responder("Ok");
            app.Tocar("Cambiar contraseña");
            // Changing the password needs a session, so without one only a warning appears.
            app.EsperarTexto("Debe iniciar sesión para cambiar esta opción.");
            app.Responder("Ok");

            app.Tocar("Términos de uso");
            app.EsperarPagina(nameof(InformacionPage));
            app.EsperarTexto("Condiciones de uso de la app de pacientes");
        }
    }
}
