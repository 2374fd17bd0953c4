/*
 * Drives the installed app through a simulated phone to check push notifications, surveys and app
 * links end to end. Two helpers bring the app to the main menu, either without a session or after
 * signing in as patient 1001. Push turns "key=value" strings into the data payload that the phone
 * delivers. Each test then waits on the screen, the tray, the phone's notices and the server's
 * recorded state. The class shares the AppEnTelefono collection, so these tests never run in
 * parallel with the other app tests.
 */
using AppPacientes.Views;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>Notificaciones push y encuestas (J40), enlaces de la app (J41).</summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class NotificacionesEnlacesTests
    {
        /// <summary>
        /// Link prefix; tests append a reference and open the result on the phone as an app link.
        /// </summary>
        const string Pasarela = "https://online.portalpacientes.example/public/pasarela.aspx?ReferenciaId=";

        /// <summary>
        /// Starts a fresh install and accepts the terms, which leaves the app on the main menu with
        /// no session.
        /// </summary>
        static async Task<AppEnTelefono> AbrirEnMenuAsync()
        {
            var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            return app;
        }

        /// <summary>
        /// Reaches login through Citas without a session and the "has online access" option, then
        /// signs in as patient 1001. Tests start on the main menu with that session open.
        /// </summary>
        static async Task<AppEnTelefono> AbrirConSesionAsync()
        {
            var app = await AbrirEnMenuAsync();
            app.Tocar("Citas");
            app.EsperarPagina(nameof(CitasNoLoginPage));
            app.Tocar("Soy paciente y tengo acceso online");
            app.IniciarSesion("1001", "Ana.2024");
            app.EsperarMenu();
            return app;
        }

        /// <summary>
        /// Splitting at the first '=' only keeps any later '=' inside the value. An entry with no
        /// '=' fails when c[1] is read, and a repeated key makes ToDictionary throw.
        /// </summary>
        static void Push(AppEnTelefono app, params string[] claveValor) =>
            app.Telefono.Push(claveValor.Select(c => c.Split('=', 2)).ToDictionary(c => c[0], c => c[1]));

        [Fact]
        public async Task El_token_se_registra_y_un_aviso_llega_con_la_app_abierta_y_con_la_app_cerrada()
        {
            await using var app = await AbrirConSesionAsync();
            // Signing in must register the phone's messaging token with the server; the wait
            // succeeds once any stored device carries that token.
            app.EsperarServidor(e => e.Dispositivos.Values.Any(d => d.Token == app.Telefono.TokenMensajeria()), "El token no llega al servidor");

            // notificacionpush_id lets the next step find the app's report to the server. The
            // later pushes omit it.
            Push(app, "tipo_notificacion=General", "notificacionpush_id=71", "title=Aviso", "body=Aviso abierta", "alerta=Aviso con la app abierta");
            app.EsperarTexto("Aviso con la app abierta");
            app.EsperarServidor(e => e.Notificaciones.Any(n => n.NotificacionPushId == 71), "No se informa del aviso al servidor");
            // With the app in the foreground, the message also has to appear as a tray
            // notification, which the phone records as a notice.
            app.Esperar(() => app.Telefono.Avisos.Contains("Notificación en la bandeja: Aviso - Aviso abierta"), "El aviso no se ve en la bandeja");
            // Closes the alert so the next alert can be awaited on a clear screen.
            app.Responder("Ok");

            // Atrás deja el proceso vivo; la actividad que se crea al volver a abrir recibe los avisos igual.
            app.Atras();
            // Reopening creates a new activity on the still-running process; the second push
            // checks that this activity receives messages too.
            app.Telefono.Abrir();
            app.EsperarMenu();
            Push(app, "tipo_notificacion=General", "title=Aviso", "body=Aviso reabierta", "alerta=Aviso tras volver a abrir");
            app.EsperarTexto("Aviso tras volver a abrir");
            app.Responder("Ok");

            // With the process killed, the push can only reach the tray; the next assert checks
            // that it is posted there straight away.
            app.Telefono.Matar();
            Push(app, "tipo_notificacion=General", "title=Aviso", "body=Aviso cerrada", "alerta=Aviso con la app cerrada");
            Assert.Contains("Notificación en la bandeja: Aviso - Aviso cerrada", app.Telefono.Avisos);
            // Tapping the tray entry numbered by the tray's count is expected to return null. The
            // app then opens and shows the alert carried in the payload.
            Assert.Null(app.Telefono.TocarNotificacion(app.Telefono.Bandeja.Count));
            app.EsperarTexto("Aviso con la app cerrada");
        }

        [Fact]
        public async Task Un_aviso_silencioso_no_se_ve_en_la_bandeja_pero_se_atiende_al_abrir_la_app()
        {
            await using var app = await AbrirEnMenuAsync();
            // The silent message is sent while the process is dead, so it can only be handled once
            // the app starts again.
            app.Telefono.Matar();

            Push(app, "tipo_notificacion=General", "silent=true", "title=Aviso", "body=Silencioso", "alerta=Aviso silencioso");
            app.Telefono.Abrir();

            app.EsperarTexto("Aviso silencioso");
            // silent=true must keep the message out of the tray even though it carries a title and
            // body.
            Assert.Empty(app.Telefono.Bandeja);
        }

        [Fact]
        public async Task Una_encuesta_abre_su_pagina_y_una_caducada_se_descarta()
        {
            await using var app = await AbrirEnMenuAsync();

            // Its fecha_caducidad is already past, so this survey must be dropped and must never
            // open a page.
            Push(app, "tipo_notificacion=Encuesta", "title=Encuesta", "body=Caducada", "url=https://encuestas.example/caducada",
                "timestamp=2020-01-01 10:00:00.000", "fecha_caducidad=2020-01-02 10:00:00.000");
            // Waiting for the phone to go idle makes sure the expired survey is fully handled
            // before the valid one arrives.
            app.Telefono.EsperarQuieto();
            // The expiry is set seven days from now in the same "yyyy-MM-dd HH:mm:ss.fff" layout,
            // so this survey is still current when it arrives.
            Push(app, "tipo_notificacion=Encuesta", "title=Encuesta", "body=Valore su visita", "url=https://encuestas.example/e/1",
                "timestamp=2020-01-01 10:00:00.000", $"fecha_caducidad={DateTime.Now.AddDays(7):yyyy-MM-dd HH:mm:ss.fff}");

            app.EsperarPagina(nameof(NavegadorWebPage));
            // The web page shows the survey's url, which proves that this survey opened it and the
            // expired one did not.
            Assert.Contains("(web) https://encuestas.example/e/1", app.Pantalla);
            Assert.DoesNotContain(app.Telefono.Bandeja, n => n.Texto == "Caducada");
        }

        [Fact]
        public async Task Un_retraso_recarga_mis_citas_y_solo_avisa_a_un_paciente_del_telefono()
        {
            await using var app = await AbrirConSesionAsync();
            app.Tocar("Citas");
            app.EsperarPagina(nameof(MisCitasPage));
            app.EsperarTexto("Dermatología");
            // Marks patient 1001's latest appointment as cancelled on the server, so it drops out
            // of the list only if the app fetches the list again.
            app.Servidor.Estado.Datos.Citas.Where(c => c.PacienteId == 1001).OrderBy(c => c.FechaHora).Last().Anulada = true;

            // This delay is for patient 1002 and is sent first. Its alert must not appear, because
            // this phone only holds patient 1001's session.
            Push(app, "tipo_notificacion=Retraso", "paciente_id=1002", "title=Retraso", "body=Otro", "alerta=Retraso de otro paciente");
            Push(app, "tipo_notificacion=Retraso", "paciente_id=1001", "title=Retraso", "body=Suyo", "alerta=Su cita se retrasa 20 minutos");

            app.EsperarTexto("Su cita se retrasa 20 minutos");
            // La lista se recarga del servidor a la vez que se muestra el aviso.
            app.EsperarSinTexto("Dermatología");
            // Checked after the own alert and the reload, so the other patient's message has
            // already had time to be handled.
            Assert.DoesNotContain("Retraso de otro paciente", app.Pantalla);
        }

        [Fact]
        public async Task Un_enlace_de_cita_sin_sesion_pide_iniciarla_y_despues_abre_la_cita()
        {
            await using var app = await AbrirEnMenuAsync();

            // The link needs a session, so the app asks for a login first and then continues to
            // the linked appointment.
            app.Telefono.Enlace(Pasarela + "5A1D3C2B-7E4F-4A6B-9C8D-0E1F2A3B4C5D");
            app.IniciarSesion("1001", "Ana.2024");

            // After the login, the appointment's edit page opens by itself, with no further
            // navigation.
            app.EsperarPagina(nameof(EdicionCitaPage));
            app.EsperarTexto("Traumatología");
            // Going back from the linked page must return to the main menu, not to the login page.
            app.Atras();
            app.EsperarMenu();
        }

        [Fact]
        public async Task Cada_tipo_de_enlace_abre_su_pagina()
        {
            await using var app = await AbrirEnMenuAsync();

            app.Telefono.Enlace(Pasarela + "00000000-0000-0000-0000-000000000000");
            // An unknown reference gives this alert, and it has to be dismissed before the menu is
            // back.
            app.EsperarTexto("El enlace no es válido o ha caducado.");
            app.Responder("Ok");
            app.EsperarMenu();
            // Each reference is opened from wherever the previous link left the app, and must land
            // on its own page.
            foreach (var (referencia, pagina) in new[]
            {
                ("63C23D43-DF61-4D08-BFF5-128A7B672A11", nameof(ModificarPasswordPage)),
                ("B116DF0F-124B-46E2-B8A6-FB3D1B4A88DD", nameof(ContactoPage)),
                ("F0FAA99D-0C42-4A26-B3C8-91BBFCF60A1A", nameof(CitasPruebaAutorizacionPage)),
                ("02CB638F-0CD0-4C5B-B704-4B86A916BA5B", nameof(CitasParametrosPage)),
                ("D21AA190-B32C-441D-8EB3-F84FABFE0044", nameof(MiHistorialPage)),
                ("7B2E4D3C-8F5A-4B7C-AD9E-1F2A3B4C5D6E", nameof(NavegadorWebPage)),
            })
            {
                app.Telefono.Enlace(Pasarela + referencia);
                app.EsperarPagina(pagina);
            }
            // One of the links in the loop also hands a PDF to the phone's file viewer, which the
            // phone records as a notice.
            Assert.Contains(app.Telefono.Avisos, a => a.StartsWith("Visor de ficheros abre") && a.Contains("Informe de alta hospitalaria.pdf"));
        }
    }
}
