/*
 * Covers logging in, recovering the user or the password by email, saved users on the device and
 * logging out, each starting from an area that needs a session so the app opens the login page.
 * AbrirLoginAsync sets up that start, and the private helpers wrap typing the password, waiting
 * for a failed attempt and logging out through the confirm dialog. Checks read both the phone
 * screen and the fake server: its mail box for recovery emails and its device and key tables for
 * registration and unlinking. Test names carry the J codes of the journeys they cover.
 */
using AppPacientes.Views;
using Servidor;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>
    /// Iniciar sesión, recordar usuario o contraseña, usuarios guardados y cerrar sesión (J6-J10).
    /// </summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class LoginTests
    {
        /// <summary>
        /// Message shown after a rejected login; J6 waits for it before retrying.
        /// </summary>
        const string CredencialesErroneas = "El usuario o la contraseña no son correctos.";
        /// <summary>
        /// Title of the help dialog, which only appears after the third failed attempt.
        /// </summary>
        const string AyudaLogin = "¿Problemas para acceder?";

        /// <summary>Acepta los términos y toca un área que pide sesión: la app lleva a iniciarla.</summary>
        static async Task<AppEnTelefono> AbrirLoginAsync(string area = "Mi medicación")
        {
            // The caller owns the returned app and must dispose it; the tests do so with await
            // using.
            var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            app.TocarSeccionSinSesion(area);
            return app;
        }

        static void Contrasena(AppEnTelefono app, string clave)
        {
            app.Escribir("Contraseña", clave);
            // Intro submits the form, so the attempt uses the user already on screen and only the
            // password changes.
            app.Intro();
        }

        /// <summary>Espera al fallo de un intento: la contraseña se vacía y la página queda en su sitio.</summary>
        static void EsperarFallo(AppEnTelefono app)
        {
            app.EsperarTexto("Contraseña: «»");
            app.Telefono.EsperarQuieto();
        }

        static void CerrarSesion(AppEnTelefono app)
        {
            // Logging out is the cancel icon plus a "Sí" confirmation, after which the app returns
            // to the menu.
            app.Tocar("ic_cancelar.png");
            app.Responder("Sí");
            app.EsperarPagina(nameof(MenuPrincipalPage));
        }

        [Fact]
        public async Task J6_Inicia_sesion_por_numero_tras_un_fallo_y_va_al_area_pedida()
        {
            await using var app = await AbrirLoginAsync();

            // A wrong password first: the app stays on login and only the password has to be typed
            // again.
            app.IniciarSesion("1001", "Mala.1");
            app.EsperarTexto(CredencialesErroneas);
            Contrasena(app, "Ana.2024");

            app.EsperarPagina(nameof(MiMedicacionPage));
            app.EsperarTexto("Ana García López");
        }

        [Fact]
        public async Task J7_Recordar_usuario_por_correo()
        {
            await using var app = await AbrirLoginAsync();
            app.Tocar("Alias");
            app.Tocar("Recordar usuario");
            app.EsperarPagina(nameof(LoginRecordarPage));

            app.Escribir("Correo electrónico", "nadie@correo.example");
            app.Tocar("Enviar");
            // An unknown email gets an error naming the address and the page stays put, so the
            // second address goes into the same field.
            app.EsperarTexto("El correo electrónico nadie@correo.example no está registrado.");
            app.Responder("Ok");
            app.Escribir("Correo electrónico", "luis.martin@correo.example");
            app.Tocar("Enviar");
            app.EsperarTexto("Le hemos enviado un correo electrónico");
            app.Responder("Ok");

            app.EsperarPagina(nameof(LoginPage));
            // The reminder mail goes to Luis's address and carries his patient number, 1002.
            Assert.Contains("número de paciente 1002", app.Servidor.Buzon.Ultimo("luis.martin@correo.example")?.Texto);
        }

        [Fact]
        public async Task J8_Recordar_contrasena_por_alias_envia_el_enlace()
        {
            await using var app = await AbrirLoginAsync();
            app.Tocar("Alias");
            app.Escribir("Alias", "luismartin");
            app.Intro();
            app.Tocar("Recordar contraseña");
            app.EsperarPagina(nameof(LoginRecordarPage));
            // The alias typed on the login page is carried over to the recovery page, so nothing
            // has to be typed there.
            app.EsperarTexto("«luismartin»");

            app.Tocar("Enviar");
            app.EsperarTexto("Le hemos enviado un correo electrónico");
            app.Responder("Ok");

            app.EsperarPagina(nameof(LoginPage));
            // For the password only the presence of a link in the mail is checked.
            Assert.NotNull(app.Servidor.Buzon.Ultimo("luis.martin@correo.example")?.Enlace);
        }

        [Fact]
        public async Task J9_Usuarios_guardados_entrar_borrar_y_anadir()
        {
            await using var app = await AbrirLoginAsync("Mis documentos");
            // The third argument picks the alias field instead of the patient number.
            app.IniciarSesion("luismartin", "Luis.2024", "Alias");
            app.EsperarPagina(nameof(MisDocumentosPage));
            CerrarSesion(app);

            app.EsperarMenu();
            app.Tocar("Mis documentos");
            // With a saved user, an area that needs a session leads to user management after the
            // dialog, and Entrar logs in without typing the password.
            app.EsperarPagina(nameof(GestionUsuariosPage));
            app.EsperarTexto("Para acceder a esta sección es necesario iniciar sesión.");
            app.Responder("Ok");
            app.Tocar("Entrar");
            app.EsperarPagina(nameof(MisDocumentosPage));
            app.EsperarTexto("Luis Martín Pérez");
            CerrarSesion(app);

            app.EsperarMenu();
            app.Tocar("Mis documentos");
            app.EsperarPagina(nameof(GestionUsuariosPage));
            app.EsperarTexto("Para acceder a esta sección es necesario iniciar sesión.");
            app.Responder("Ok");
            // Waits for the server to link the device to 1002 first, so the check after Borrar
            // shows the removal actually reached the server.
            app.EsperarServidor(e => e.Claves.Keys.Any(k => k.PacienteId == 1002), "El dispositivo no está ligado a 1002");
            app.Tocar("Borrar");
            app.Responder("Sí");
            app.EsperarServidor(e => !e.Claves.Keys.Any(k => k.PacienteId == 1002), "El servidor aún liga el dispositivo a 1002");
            Assert.DoesNotContain("Luis Martín Pérez", app.Pantalla);

            app.Tocar("Añadir usuario");
            // With no saved user left, adding one opens the plain login page.
            app.EsperarPagina(nameof(LoginPage));
        }

        [Fact]
        public async Task J10_Cerrar_sesion()
        {
            await using var app = await AbrirLoginAsync("Mi historial");
            app.IniciarSesion("1001", "Ana.2024");
            app.EsperarPagina(nameof(MiHistorialPage));

            CerrarSesion(app);

            // The name is gone right after logging out, and the area asks for a session again.
            Assert.DoesNotContain("Ana García López", app.Pantalla);
            app.EsperarMenu();
            app.Tocar("Mi historial");
            app.EsperarTexto("Para acceder a esta sección es necesario iniciar sesión.");
        }

        [Fact]
        public async Task Con_el_dispositivo_sin_registrar_se_registra_y_se_repite_el_inicio()
        {
            await using var app = await AbrirLoginAsync();
            // El servidor olvida el dispositivo una vez que la app ha terminado de arrancar (y de registrarlo).
            for (var i = 0; ; i++)
            {
                // The devices are cleared again on each pass because the app may still be
                // registering; the loop ends only once the table stays empty after the phone goes
                // idle.
                lock (app.Servidor.Estado)
                    app.Servidor.Estado.Dispositivos.Clear();
                app.Telefono.EsperarQuieto(1000);
                lock (app.Servidor.Estado)
                    if (app.Servidor.Estado.Dispositivos.Count == 0)
                        break;
                // Passes i = 0 to 9 may retry; on the pass with i = 10 the assertion fails the
                // test.
                Assert.True(i < 10, "La app sigue registrando el dispositivo");
            }

            app.IniciarSesion("1001", "Ana.2024");

            app.EsperarPagina(nameof(MiMedicacionPage));
            // A login from a device the server no longer knows is expected to register it again
            // and still succeed, leaving exactly one device.
            app.EsperarServidor(e => e.Dispositivos.Count == 1, "El dispositivo no se ha registrado");
        }

        [Fact]
        public async Task Tras_mas_de_dos_fallos_se_abre_la_ayuda_y_se_sigue_al_area_pedida()
        {
            await using var app = await AbrirLoginAsync();
            app.IniciarSesion("1001", "Mala.1");
            EsperarFallo(app);
            Contrasena(app, "Mala.2");
            EsperarFallo(app);
            // Two failures are not enough for the help dialog; the third one below brings it up.
            Assert.DoesNotContain(AyudaLogin, app.Pantalla);

            Contrasena(app, "Mala.3");
            app.EsperarTexto(AyudaLogin);
            app.Responder("Ok");
            app.EsperarPagina(nameof(LoginPage));
            // After the help dialog, the correct password still leads to the area first asked for.
            Contrasena(app, "Ana.2024");

            app.EsperarPagina(nameof(MiMedicacionPage));
        }
    }
}
