/*
 * Tests the waiting-room screen, fed by turn messages that the simulated phone delivers as pushes.
 * One helper signs in a patient through Mi historial and opens the screen from the menu. Turno
 * sends one turn message and waits for the app's report to the server. It returns whether an alert
 * is shown and the stated reason. Later tests kill the app and edit its saved preferences to check
 * expired and silenced appointments on restart.
 */
using AppPacientes.Views;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>Sala de espera (J33): las citas con llegada de los pacientes del teléfono, que llegan por mensajes de turno.</summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class SalaDeEsperaTests
    {
        /// <summary>
        /// Formatted with the current culture, and reused both in the message's fecha_cita and in
        /// the expected screen text.
        /// </summary>
        static readonly string Hoy = DateTime.Today.ToString("dd/MM/yyyy");

        /// <summary>Luis inicia sesión (desde Mi historial) y abre la sala de espera desde el menú.</summary>
        static async Task<AppEnTelefono> AbrirSalaConLuisAsync()
        {
            // Opening Mi historial without a session goes through the alias login. Going back then
            // lands on the main menu.
            var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            app.TocarSeccionSinSesion("Mi historial");
            app.IniciarSesion("luismartin", "Luis.2024", "Alias");
            app.EsperarPagina(nameof(MiHistorialPage));
            app.Atras();
            AbrirSala(app);
            return app;
        }

        static void AbrirSala(AppEnTelefono app)
        {
            // The menu must show the waiting-room tile before it can be tapped.
            app.EsperarPagina(nameof(MenuPrincipalPage));
            app.EsperarTexto("(toque) Sala de espera");
            app.Tocar("Sala de espera");
            app.EsperarPagina(nameof(SalaDeEspera));
        }

        /// <summary>
        /// Firebase entrega un mensaje de turno (las claves que lee SalaEsperaManager.ParseTurno); espera a que la app
        /// informe al servidor de cómo lo ha procesado y devuelve ese informe: si se avisa al usuario y por qué no.
        /// </summary>
        static (bool Avisa, string Motivo) Turno(AppEnTelefono app, string episodio, string refCita, string mensaje, string activo = "true",
            string paciente = "1002", string caducidad = "2099-12-31 23:59:59.000", string especialidad = "Traumatología")
        {
            // This is the server's live report list. Its count is taken before the push, so the
            // wait below only succeeds on a new report.
            var informes = app.Servidor.Estado.Notificaciones;
            var antes = informes.Count;
            app.Telefono.Push(new Dictionary<string, string>
            {
                ["tipo_notificacion"] = "SalaDeEspera", ["paciente_id"] = paciente, ["episodio_id"] = episodio, ["ref_cita"] = refCita,
                ["activo"] = activo, ["fecha_cita"] = Hoy + " 09:20", ["fecha_caducidad"] = caducidad, ["especialidad"] = especialidad,
                ["consulta"] = "Consulta 3", ["especialista"] = "Dr. Javier Ramos", ["mensaje"] = mensaje, ["title"] = "Sala de espera", ["body"] = mensaje,
            });
            app.EsperarServidor(e => e.Notificaciones.Count > antes, "La app no informa del mensaje de turno");
            // Waiting for the phone to go idle lets the screen finish updating before the caller
            // reads it.
            app.Telefono.EsperarQuieto();
            // The newest report describes this message; a null MostrarNotificacion counts as no
            // alert.
            return (informes[^1].MostrarNotificacion == true, informes[^1].MensajeProcesadaDispositivo);
        }

        [Fact]
        public async Task La_sala_muestra_mi_turno_y_mis_citas_y_se_actualiza_con_cada_mensaje()
        {
            await using var app = await AbrirSalaConLuisAsync();
            // With no turn received yet, the screen shows the empty message.
            app.EsperarTexto("No tiene citas en la sala de espera.");

            // A message for patient 1002 with activo "true" must be shown and must also produce an
            // alert.
            Assert.True(Turno(app, "2", "C002", "Espere a ser llamado").Avisa);
            app.EsperarTexto("C002");
            foreach (var texto in new[] { "Espere a ser llamado", "Traumatología", Hoy + " 09:20", "Consulta 3", "Dr. Javier Ramos", "1002", "Luis Martín Pérez" })
                Assert.Contains(texto, app.Pantalla);

            // A second appointment lets the screen switch between the current turn and the list of
            // appointments.
            Turno(app, "95", "D095", "Espere a ser llamado", especialidad: "Dermatología");
            app.Tocar("Ver mis citas");
            app.EsperarTexto("Ver mi turno");
            // The list shows one tappable line per appointment. Tapping one shows that turn alone.
            Assert.Contains($"(toque) {Hoy} 09:20 C002 Traumatología Luis Martín Pérez", app.Pantalla);
            app.Tocar("D095");
            app.EsperarTexto("Dermatología");
            Assert.DoesNotContain("C002", app.Pantalla);
            app.Tocar("Ver mis citas");
            app.Tocar("C002");

            // A new message with the same ref_cita replaces the earlier text rather than adding a
            // second entry.
            Turno(app, "2", "C002", "Pase a la consulta 3");
            app.EsperarTexto("Pase a la consulta 3");
            Assert.DoesNotContain("Espere a ser llamado", app.Pantalla);
        }

        [Fact]
        public async Task Un_turno_de_un_paciente_ajeno_al_telefono_o_ya_inactivo_no_queda_en_la_sala()
        {
            await using var app = await AbrirSalaConLuisAsync();

            // Patient 1001 has no session on this phone, so the message is reported as not for
            // this device and nothing is added.
            Assert.Equal((false, "El paciente 1001 no se encuentra en este dispositivo."), Turno(app, "3", "C003", "Espere", paciente: "1001"));
            Turno(app, "2", "C002", "Espere a ser llamado");
            app.EsperarTexto("C002");
            // activo "false" ends the appointment: no alert, and the screen goes back to empty.
            Assert.Equal((false, "Activo es false. Fin de la cita en espera."), Turno(app, "2", "C002", "", activo: "false"));
            app.EsperarTexto("No tiene citas en la sala de espera.");
        }

        /// <summary>
        /// Al volver a la sala se quitan las citas caducadas; las alertas de una cita silenciada (por su ref_cita, en las
        /// preferencias) no se muestran, y siguen silenciadas cuando otra cita termina.
        /// </summary>
        [Fact]
        public async Task Las_citas_caducadas_se_quitan_y_las_silenciadas_siguen_sin_alerta()
        {
            await using var app = await AbrirSalaConLuisAsync();
            Turno(app, "2", "C002", "Espere a ser llamado");
            Turno(app, "90", "X090", "Espere", caducidad: "2098-12-31 23:59:59.000");
            Turno(app, "91", "X091", "Espere", caducidad: "2097-12-31 23:59:59.000");

            // The app is killed before its preferences file is edited, so the edited file is what
            // it reads on the next start.
            app.Telefono.Matar();
            var preferencias = Directory.GetFiles(Path.Combine(app.Telefono.CarpetaDatos, "shared_prefs"), "*xamarinessentials.xml").Single();
            var guardado = File.ReadAllText(preferencias);
            Assert.Contains("2097-12-31 23:59:59.000", guardado);
            Assert.Contains("\"CitasSinAlertas\":[]", guardado);
            // Moves one stored expiry into the past and puts C002 in CitasSinAlertas. Both changes
            // take effect only when the app reads them on reopening.
            File.WriteAllText(preferencias, guardado.Replace("2097-12-31 23:59:59.000", "2001-01-01 00:00:00.000").Replace("\"CitasSinAlertas\":[]", "\"CitasSinAlertas\":[\"C002\"]"));
            app.Telefono.Abrir();
            AbrirSala(app);
            app.EsperarTexto("Ver mis citas");
            app.Tocar("Ver mis citas");
            app.EsperarTexto("X090");
            // The entry with the past expiry is removed on reopening; the other stays.
            app.EsperarSinTexto("X091");

            // Ending another appointment must not clear the silenced list, which the next message
            // checks.
            Assert.False(Turno(app, "90", "X090", "", activo: "false").Avisa);
            Assert.Equal((false, "Notificación procesada pero no se mostrará alerta: El usuario ha deshabilitado las alertas para esta cita. "),
                Turno(app, "2", "C002", "Pase a la consulta 3"));
            Assert.DoesNotContain("X090", app.Pantalla);
        }
    }
}
