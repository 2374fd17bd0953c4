/*
 * Drives the patient app on a simulated phone to check SMS validation of the mobile number,
 * changing the password while logged in, and resetting it from an emailed link. The helpers build
 * on each other: AbrirLoginAsync reaches the login screen, AbrirCambioContrasenaAsync logs in as
 * 1001 and opens the password change page, and Cambiar fills and submits that form. Every tap is
 * followed by a wait for a page or text, so each step runs only after the screen has reacted.
 * Results are checked on screen or in the fake server's state and SMS mailbox.
 */
using AppPacientes.Views;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>
    /// Validar el teléfono móvil por SMS; cambiar la contraseña o restablecerla desde el enlace del correo (J13, J14).
    /// </summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class TelefonoYContrasenaTests
    {
        /// <summary>Acepta los términos y toca un área que pide sesión: la app lleva a iniciarla.</summary>
        static async Task<AppEnTelefono> AbrirLoginAsync(string area = "Mi historial")
        {
            // The app returned by the helpers is never disposed there; each test takes ownership
            // through await using.
            var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            // The terms are accepted first, and then touching a session-only area without a
            // session is what leads to the login page.
            app.TocarSeccionSinSesion(area);
            return app;
        }

        /// <summary>Con 1001 dentro, abre Cambiar contraseña desde la configuración.</summary>
        static async Task<AppEnTelefono> AbrirCambioContrasenaAsync()
        {
            var app = await AbrirLoginAsync();
            app.IniciarSesion("1001", "Ana.2024");
            app.EsperarPagina(nameof(MiHistorialPage));
            app.Tocar("ic_configuracion.png");
            app.EsperarPagina(nameof(ConfiguracionPage));
            app.Tocar("Cambiar contraseña");
            app.EsperarPagina(nameof(ModificarPasswordPage));
            return app;
        }

        /// <summary>
        /// Fills the three fields in screen order and submits without waiting for a reply, so
        /// callers must check the resulting message and dismiss it with Ok before the next call.
        /// </summary>
        static void Cambiar(AppEnTelefono app, string actual, string nueva, string repetida)
        {
            app.Escribir("Contraseña actual", actual);
            app.Escribir("Contraseña nueva", nueva);
            app.Escribir("Repita la contraseña nueva", repetida);
            app.Tocar("(botón) Cambiar contraseña");
        }

        [Fact]
        public async Task J13_Validar_el_movil_por_sms()
        {
            await using var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            app.Tocar("Pedir ambulancia");
            app.EsperarTexto("Su teléfono móvil no está validado.");
            app.Responder("Ok");
            app.EsperarPagina(nameof(ValidacionSMSPage));
            // Ir a la configuración y volver: el prefijo del país sigue en el teléfono.
            app.Tocar("ic_configuracion.png");
            app.EsperarPagina(nameof(ConfiguracionPage));
            app.Atras();
            app.EsperarPagina(nameof(ValidacionSMSPage));

            app.Escribir("Ejemplo", "600333444");
            app.Tocar("(botón) Validar");
            app.EsperarTexto("+34600333444");
            app.Responder("Sí");
            // En las compilaciones que no son de producción la app enseña el código (y lo escribe ella).
            app.EsperarTexto("MODO DEBUG ACTIVO");
            app.Responder("Ok");
            // Tras el aviso escribe el código y vuelve a mostrar «Validar»: se escribe otro después.
            app.EsperarTexto("(botón) Validar");
            // A wrong code is tried first to see the rejection; the real one is then read from the
            // server's SMS mailbox, taking the last message sent to the full number with prefix.
            app.Escribir("Escriba el código", "0");
            app.Tocar("(botón) Validar");
            app.EsperarTexto("El código no es correcto.");
            app.Responder("Ok");
            app.Escribir("Escriba el código", app.Servidor.Buzon.Ultimo("34600333444").Codigo);
            app.Tocar("(botón) Validar");
            app.EsperarTexto("Su teléfono móvil se ha validado correctamente.");
            app.Responder("Ok");

            app.EsperarPagina(nameof(MenuPrincipalPage));
            app.EsperarMenu();
            app.Tocar("Pedir ambulancia");
            app.EsperarPagina(nameof(PedirAmbulanciaPage));
            // After validation, the ambulance request page shows the validated number.
            app.EsperarTexto("34600333444");
        }

        [Fact]
        public async Task J14_Cambiar_la_contrasena_sin_espacios_y_entrar_con_la_nueva()
        {
            await using var app = await AbrirCambioContrasenaAsync();

            // The new password contains a space; logging in later with the space removed shows
            // that it is stored without spaces.
            Cambiar(app, "Ana.2024", "Nueva 2025", "Nueva 2025");
            app.EsperarTexto("Su contraseña se ha cambiado correctamente.");
            app.Responder("Ok");
            app.EsperarPagina(nameof(ConfiguracionPage));

            app.Atras();
            app.EsperarPagina(nameof(MiHistorialPage));
            // Closing the session and then adding a user is the route back to the login page,
            // where the new password is tried.
            app.Tocar("ic_cancelar.png");
            app.Responder("Sí");
            app.EsperarPagina(nameof(MenuPrincipalPage));
            app.Tocar("ic_usuario.png");
            app.EsperarPagina(nameof(GestionUsuariosPage));
            app.Tocar("Añadir usuario");
            app.EsperarPagina(nameof(LoginPage));
            app.IniciarSesion("1001", "Nueva2025");
            app.EsperarTexto("Ana García López");
        }

        [Fact]
        public async Task Cambiar_la_contrasena_avisa_de_campo_vacio_de_repeticion_distinta_y_de_contrasena_actual_erronea()
        {
            await using var app = await AbrirCambioContrasenaAsync();

            // Three rejected submissions in a row, each dismissed before the next: an empty
            // current password, mismatched repeats, and a wrong current password.
            Cambiar(app, "", "Nueva.1", "Nueva.1");
            app.EsperarTexto("Rellene todos los campos.");
            app.Responder("Ok");
            Cambiar(app, "Ana.2024", "Nueva.1", "Nueva.2");
            app.EsperarTexto("Las contraseñas nuevas no coinciden.");
            app.Responder("Ok");
            Cambiar(app, "Mala.1", "Nueva.1", "Nueva.1");
            app.EsperarTexto("La contraseña actual no es correcta.");
            app.Responder("Ok");

            // The server still holds the original password, so none of the rejected attempts
            // changed it.
            Assert.Equal("Ana.2024", app.Servidor.Estado.Paciente(1001).Password);
        }

        [Fact]
        public async Task J14_Restablecer_la_contrasena_desde_el_enlace_del_correo()
        {
            await using var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();

            // El enlace para restablecer la contraseña de 1002 (datos del servidor).
            app.Telefono.Enlace("https://online.portalpacientes.example/public/pasarela.aspx?ReferenciaId=63C23D43-DF61-4D08-BFF5-128A7B672A11");
            app.EsperarPagina(nameof(ModificarPasswordPage));
            app.EsperarTexto("Luis Martín Pérez");
            // Opened from the link, the page identifies the patient and has no field for the
            // current password.
            Assert.DoesNotContain("Contraseña actual", app.Pantalla);
            app.Escribir("Contraseña nueva", "Nueva.2025");
            app.Escribir("Repita la contraseña nueva", "Nueva.2025");
            app.Tocar("(botón) Cambiar contraseña");
            app.EsperarTexto("Su contraseña se ha cambiado correctamente.");
            app.Responder("Ok");

            // Logs in with an alias instead of a patient number, passing "Alias" as the third
            // argument.
            app.IniciarSesion("luismartin", "Nueva.2025", "Alias");
            app.EsperarTexto("Luis Martín Pérez");
        }
    }
}
