/*
 * Exercises the appointments area: listing Ana's appointments, reacting to a delay push
 * notification, reporting that she will be late, adding reminders to the phone calendar and
 * modifying or cancelling an appointment. AbrirMisCitasAsync builds each case: it adds any extra
 * appointments to the server before login, logs in by alias through the no-login citas page and
 * opens the list. TocarIcono, Recordar and AbrirCita act on one appointment card found by its
 * text, and EventosDelCalendario reads the phone's calendar file back to check what was written.
 * Dates are formatted with the invariant culture so expected strings match the app's dd/MM/yyyy
 * text.
 */
using System.Globalization;
using System.Xml.Linq;
using AppPacientes.Views;
using Servidor;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>
    /// Mis citas (J20-J23): la lista, el aviso de retraso, el recordatorio en el calendario del teléfono y
    /// modificar o anular. Ana tiene una cita hoy (cardiología) y dos futuras: traumatología dentro de 7 días a
    /// las 10:00 y dermatología dentro de 16 a las 09:30.
    /// </summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class MisCitasTests
    {
        /// <summary>
        /// Resource id used both for the added traumatology appointment and for checking its slot
        /// on the server.
        /// </summary>
        const int Ramos = 4;

        /// <summary>
        /// Computed once, when the class is first used: seven days from today at 10:00, the time of
        /// the seeded traumatology appointment.
        /// </summary>
        static readonly DateTime Traumatologia = DateTime.Today.AddDays(7).AddHours(10);

        /// <summary>
        /// The invariant culture keeps "/" as the date separator on any machine culture.
        /// </summary>
        static string Fecha(DateTime dia) => dia.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        [Fact]
        public async Task La_lista_muestra_las_citas_y_se_actualiza_con_un_aviso_del_hospital()
        {
            await using var app = await AbrirMisCitasAsync();

            app.EsperarTexto($"{Fecha(Traumatologia)} 10:00 Traumatología Hospital Central Dr. Javier Ramos");
            app.EsperarTexto($"{Fecha(DateTime.Today.AddDays(16))} 09:30 Dermatología Hospital Central Dra. Marta Gil");
            app.EsperarTexto("Cardiología Hospital Central Dra. Elena Navarro");

            lock (app.Servidor.Estado)
            {
                // All of patient 1001's appointments are marked cancelled under the server lock,
                // so the list reloaded after the push has nothing left.
                app.Servidor.Estado.Datos.Citas.Where(c => c.PacienteId == 1001).ToList().ForEach(c => c.Anulada = true);
            }
            // The push carries only a type, the patient and the alert text; the test expects the
            // alert to show and the list to reload from the server.
            app.Telefono.Push(new Dictionary<string, string> { ["tipo_notificacion"] = "Retraso", ["paciente_id"] = "1001", ["alerta"] = "Sus citas han cambiado." });
            app.EsperarTexto("Sus citas han cambiado.");
            app.EsperarTexto("No tiene citas pendientes.");
        }

        [Fact]
        public async Task Se_avisa_de_que_se_llegara_tarde_a_la_cita_de_hoy()
        {
            await using var app = await AbrirMisCitasAsync();
            app.EsperarTexto("Cardiología Hospital Central Dra. Elena Navarro");

            app.Tocar("ic_retraso.png");
            app.EsperarTexto("¿Con cuánto retraso llegará a su cita?");
            // The chosen answer is the delay sent to the server, later read back as 15 on
            // appointment 1.
            app.Responder("15 minutos");
            app.EsperarTexto("Hemos avisado en Hospital Central de que llegará unos 15 minutos tarde.");
            app.Responder("Ok");

            app.EsperarTexto("Ha avisado de que llegará 15 minutos tarde Cardiología");
            // Once the delay is reported, its icon is no longer offered on the card.
            Assert.DoesNotContain("ic_retraso.png", app.Pantalla);
            Assert.Equal((short?)15, app.Servidor.Estado.Datos.Citas.Single(c => c.CitaId == 1).Retraso);
        }

        [Fact]
        public async Task Una_cita_futura_se_anade_al_calendario_del_telefono()
        {
            await using var app = await AbrirMisCitasAsync();

            Recordar(app, "10:00 Traumatología");

            // The calendar event lasts one hour, 10:00 to 11:00, and names the centre.
            Assert.Contains(app.Telefono.Avisos, a => a.Contains($"evento \"Traumatología\" el {Fecha(Traumatologia)} 10:00 hasta las 11:00, Hospital Central"));
        }

        [Fact]
        public async Task Modificar_una_cita_la_cambia_por_la_nueva_hora()
        {
            await using var app = await AbrirMisCitasAsync();
            // Seven consecutive days always include a Monday to Thursday, so First always finds
            // one; the test expects that day to have free hours.
            var dia = Enumerable.Range(1, 7).Select(d => DateTime.Today.AddDays(d)).First(d => d.DayOfWeek >= DayOfWeek.Monday && d.DayOfWeek <= DayOfWeek.Thursday);

            AbrirCita(app, "10:00 Traumatología");
            app.Tocar("Modificar");
            app.EsperarPagina(nameof(CitasParametrosPage));
            app.EsperarTexto("Especialidad: Traumatología");
            // Braces list a picker's choices, and "-" shows that nothing is chosen yet.
            app.EsperarTexto("Colectivo: -  {Empleados de banca | Funcionarios}");
            app.Elegir("Colectivo", "Funcionarios");
            app.EsperarTexto("{Primera consulta | Revisión}");
            app.Elegir("Tipo de consulta", "Revisión");
            app.EsperarTexto("Facultativo: Dr. Javier Ramos");
            app.Tocar("Continuar");
            app.EsperarPagina(nameof(CitasPedirCitaCalendarioPage));
            app.EsperarTexto("Los días marcados tienen horas libres");
            app.Elegir("(fecha)", Fecha(dia));
            app.Tocar("ic_buscar.png");
            app.EsperarPagina(nameof(CitasPedirCitaHorasPage));
            app.Tocar("11:00 Dr. Javier Ramos");
            app.EsperarPagina(nameof(CitasDetalleCitaPage));
            app.Tocar("Confirmar cita");
            app.EsperarTexto("Su cita se ha registrado correctamente.");
            app.Responder("Ok");

            app.EsperarTexto("(toque) Citas");
            app.Tocar("Citas");
            app.EsperarPagina(nameof(MisCitasPage));
            app.EsperarTexto($"{Fecha(dia)} 11:00 Traumatología Hospital Central Dr. Javier Ramos");
            // The new appointment replaces the old one instead of being added next to it.
            Assert.DoesNotContain($"{Fecha(Traumatologia)} 10:00", app.Pantalla);
        }

        [Fact]
        public async Task Anular_una_cita_la_quita_libera_la_hora_y_borra_el_recordatorio()
        {
            await using var app = await AbrirMisCitasAsync();
            Recordar(app, "10:00 Traumatología");

            AbrirCita(app, "10:00 Traumatología");
            app.Tocar("Cancelar");
            app.EsperarTexto("¿Desea anular esta cita?");
            app.Responder("Sí");
            app.EsperarTexto($"Su cita del {Fecha(Traumatologia)} a las 10:00 ha sido anulada.");
            app.Responder("Ok");

            app.EsperarTexto("(toque) Citas");
            Assert.Contains(app.Telefono.Avisos, a => a.Contains($"evento \"Traumatología\" del {Fecha(Traumatologia)} 10:00 borrado"));
            // After cancelling, the 10:00 slot of resource Ramos is no longer occupied on the
            // server.
            Assert.False(app.Servidor.Estado.Ocupado(Ramos, Traumatologia, null));
            app.Tocar("Citas");
            app.EsperarPagina(nameof(MisCitasPage));
            app.EsperarTexto("Dermatología");
            Assert.DoesNotContain("Traumatología", app.Pantalla);
        }

        [Fact]
        public async Task Los_recordatorios_de_dos_citas_seguidas_no_se_pisan_ni_se_repiten()
        {
            // A second appointment with the same resource, 40 minutes after the first.
            await using var app = await AbrirMisCitasAsync(new Datos.Cita { CitaId = 50, PacienteId = 1001, RecursoId = Ramos, PagadorId = 2, FechaHora = Traumatologia.AddMinutes(40) });

            Recordar(app, "10:00 Traumatología");
            Recordar(app, "10:40 Traumatología");
            // Reminding the 10:00 appointment a second time must not add another event or
            // reminder.
            Recordar(app, "10:00 Traumatología");
            // EventosDelCalendario loads calendario.xml from the phone's data folder and turns
            // each CalendarEvent into its start time and count of CalendarEventReminder elements,
            // sorted, e.g. "10:00 1".
            Assert.Equal(new[] { "10:00 1", "10:40 1" }, EventosDelCalendario(app));

            AbrirCita(app, "10:40 Traumatología");
            app.Tocar("Cancelar");
            app.Responder("Sí");
            app.EsperarTexto("ha sido anulada");
            app.Responder("Ok");
            app.EsperarTexto("(toque) Citas");
            // Cancelling the 10:40 appointment deletes only its own event.
            Assert.Equal(new[] { "10:00 1" }, EventosDelCalendario(app));
        }

        [Fact]
        public async Task Modificar_se_decide_con_el_centro_de_la_cita()
        {
            // Pediatría solo se da en la Clínica Norte, no en el Hospital Central, el centro de Ana.
            var pediatria = DateTime.Today.AddDays(3).AddHours(16);
            await using var app = await AbrirMisCitasAsync(new Datos.Cita { CitaId = 50, PacienteId = 1001, RecursoId = 8, PagadorId = 1, FechaHora = pediatria });

            // The test passes once the edit page offers Modificar for an appointment at a centre
            // other than Ana's.
            AbrirCita(app, "16:00 Pediatría Clínica Norte");
        }

        /// <summary>Instalación nueva (con las citas dadas añadidas en el servidor): entra como Ana y abre Mis citas.</summary>
        static async Task<AppEnTelefono> AbrirMisCitasAsync(params Datos.Cita[] citas)
        {
            var app = await AppEnTelefono.AbrirAsync();
            // Added under the lock before the terms and login, so the first load of the list
            // includes them.
            lock (app.Servidor.Estado)
            {
                app.Servidor.Estado.Datos.Citas.AddRange(citas);
            }
            app.AceptarTerminos();
            app.Tocar("Citas");
            app.EsperarPagina(nameof(CitasNoLoginPage));
            app.Tocar("Soy paciente y tengo acceso online");
            app.IniciarSesion("anagarcia", "Ana.2024", "Alias");
            app.EsperarMenu();
            app.Tocar("Citas");
            app.EsperarPagina(nameof(MisCitasPage));
            // Cardiología is today's appointment; waiting for it makes sure the list has loaded.
            app.EsperarTexto("Cardiología");
            return app;
        }

        /// <summary>Toca el icono que hay bajo la tarjeta de la cita con ese texto.</summary>
        static void TocarIcono(AppEnTelefono app, string cita, string icono)
        {
            // Finds the first line at or after the card text that holds the icon; the line is
            // expected to start with a bracketed label, and Substring takes the text between "["
            // and the first "]".
            var linea = app.Pantalla.Split('\n').SkipWhile(l => !l.Contains(cita)).First(l => l.Contains(icono)).Trim();
            app.Tocar(linea.Substring(1, linea.IndexOf(']') - 1));
        }

        static void Recordar(AppEnTelefono app, string cita)
        {
            TocarIcono(app, cita, "ic_calendario.png");
            app.EsperarTexto("¿Desea añadir un recordatorio a su calendario?");
            app.Responder("Sí");
            app.EsperarTexto("El recordatorio se ha añadido a su calendario.");
            app.Responder("Ok");
        }

        /// <summary>Abre la cita y espera a que se sepa si se puede modificar.</summary>
        static void AbrirCita(AppEnTelefono app, string cita)
        {
            app.Tocar(cita);
            app.EsperarPagina(nameof(EdicionCitaPage));
            // The edit page makes Modificar tappable only once it knows the appointment can be
            // changed, so this wait marks that check as done.
            app.EsperarTexto("(toque) Modificar");
        }

        /// <summary>Los eventos del calendario del teléfono: hora de inicio y cuántos avisos tiene.</summary>
        static string[] EventosDelCalendario(AppEnTelefono app) =>
            XDocument.Load(Path.Combine(app.Telefono.CarpetaDatos, "calendario.xml")).Descendants("CalendarEvent")
                .Select(e => $"{DateTime.Parse(e.Element("Start").Value, CultureInfo.InvariantCulture):HH:mm} {e.Descendants("CalendarEventReminder").Count()}")
                .OrderBy(e => e).ToArray();
    }
}
