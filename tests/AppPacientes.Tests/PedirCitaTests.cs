/*
 * Walks the appointment-booking flow through the simulated phone: choosing how to book without a
 * session, the parameters page, the calendar, the list of times, a held time kept during
 * registration, and confirmation. The tests also cover a test appointment opened from a link.
 * Helpers build the shared path: open Citas without a session, optionally sign in, pick the fixed
 * parameters, then pick a day and time range and search. Several tests change the server's data
 * under a lock on its state to simulate another patient or a new doctor. Assertions then read that
 * same state, for appointments and holds keyed by resource id and time.
 */
using System.Globalization;
using AppPacientes.Views;
using Servidor;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>
    /// Pedir cita (J15-J19, J24): cómo pedirla sin sesión, parámetros, calendario, hora, alta por el camino,
    /// confirmación y cita de prueba desde un enlace. Traumatología del Hospital Central: el Dr. Javier Ramos
    /// pasa consulta de lunes a viernes de 10 a 14, cada 20 minutos.
    /// </summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class PedirCitaTests
    {
        /// <summary>
        /// Resource id of the only doctor offered for the chosen specialty. Server appointments and
        /// holds are matched against it.
        /// </summary>
        const int Ramos = 4;

        /// <summary>El primer día de lunes a jueves a partir de mañana.</summary>
        static readonly DateTime Dia = Enumerable.Range(1, 7).Select(d => DateTime.Today.AddDays(d))
            .First(d => d.DayOfWeek >= DayOfWeek.Monday && d.DayOfWeek <= DayOfWeek.Thursday);

        /// <summary>
        /// Formats as day/month/four-digit year with the invariant culture, so day 7 of month 3
        /// becomes "07/03/" followed by the year. This matches the text on the hours and detail
        /// pages.
        /// </summary>
        static string Fecha(DateTime dia) => dia.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        [Fact]
        public async Task Sin_sesion_se_elige_como_pedir_la_cita()
        {
            await using var app = await AbrirCitasAsync();

            // This help text confirms the no-session Citas page before its options are tried.
            app.EsperarTexto("su número de historia clínica (NHC) figura en sus informes");
            app.Tocar("No soy paciente");
            app.EsperarPagina(nameof(CitasParametrosPage));
            // Each option is checked by going back to the same page, so all three can be tried in
            // one test.
            app.Atras();
            app.Tocar("Soy paciente pero no tengo acceso online");
            app.EsperarPagina(nameof(LoginAltaUsuarioPage));
            app.Atras();
            app.Tocar("Soy paciente y tengo acceso online");
            app.EsperarPagina(nameof(LoginPage));
        }

        [Fact]
        public async Task Los_parametros_de_la_cita_llegan_del_servidor_y_llevan_al_calendario()
        {
            await using var app = await AbrirCitasAsync();
            app.Tocar("No soy paciente");
            app.EsperarPagina(nameof(CitasParametrosPage));

            // Picker lines list their options in braces. The centres must have arrived from the
            // server before one is chosen.
            app.EsperarTexto("{Hospital Central | Clínica Norte | Hospital Sur}");
            app.Elegir("Centro", "Hospital Central");
            // A picker line shows its current value before the options, so the insurer starts as
            // the first option.
            app.EsperarTexto("Compañía: Privado  {Privado | Aseguradora Salud Plus | Mutua General}");
            app.Elegir("Compañía", "Aseguradora Salud Plus");
            // A collective picker appears only once an insurer is chosen, starting empty ("-"). It
            // offers that insurer's groups.
            app.EsperarTexto("Colectivo: -  {Empleados de banca | Funcionarios}");
            app.Elegir("Colectivo", "Funcionarios");
            app.Elegir("Especialidad", "Traumatología");
            app.EsperarTexto("{Primera consulta | Revisión}");
            app.Elegir("Tipo de consulta", "Revisión");
            // The doctor list depends on specialty and consultation type, so it is checked only
            // after both are chosen.
            app.EsperarTexto("Facultativo: Cualquier facultativo  {Cualquier facultativo | Dr. Javier Ramos}");
            // The specialty's note is expected on a line of its own, hence the surrounding
            // newlines.
            app.EsperarTexto("\nSi viene por un accidente de tráfico o laboral, indíquelo al llegar.\n");
            app.Tocar("Continuar");

            app.EsperarPagina(nameof(CitasPedirCitaCalendarioPage));
            app.EsperarTexto("Los días marcados tienen horas libres");
        }

        [Fact]
        public async Task En_el_calendario_se_cambia_de_mes_y_un_dia_con_horas_lleva_a_ellas()
        {
            await using var app = await AbrirCitasAsync();
            app.Tocar("No soy paciente");
            ElegirTraumatologia(app);

            // Del 15 al 22 cada número sale una sola vez en la rejilla del mes; entre ellos hay un domingo.
            var mes = DateTime.Today.AddMonths(1);
            // Other months only fill the grid's edges with days up to 14 or from 23 on, so 15 to
            // 22 each appear once. Any eight consecutive days contain a Sunday and a Tuesday, so
            // both First calls always succeed.
            var dias = Enumerable.Range(15, 8).Select(d => new DateTime(mes.Year, mes.Month, d)).ToList();
            var domingo = dias.First(d => d.DayOfWeek == DayOfWeek.Sunday);
            var laborable = dias.First(d => d.DayOfWeek == DayOfWeek.Tuesday);
            app.EsperarTexto("Los días marcados tienen horas libres");
            // The calendar opens on the current month; ">" moves it one month ahead.
            app.Tocar(">");
            // The heading uses Spanish month names, hence the es-ES culture for the expected text.
            app.EsperarTexto(mes.ToString("MMMM yyyy", new CultureInfo("es-ES")));
            app.EsperarTexto($"(botón) {laborable.Day} (marcado)");

            // Los días marcados siguen a la franja: sin horas en ella se desmarcan; al ampliarla, vuelven.
            app.Elegir("00:00", "15:00");
            app.EsperarSinTexto("(marcado)");
            // The picker now showing 15:00 goes back to 09:00, which covers the 10 to 14
            // consultations again.
            app.Elegir("15:00", "09:00");
            app.EsperarTexto($"(botón) {laborable.Day} (marcado)");

            // Sundays have no consultation, so tapping one only raises the no-slots alert and the
            // calendar stays open.
            TocarDia(app, domingo.Day);
            app.EsperarTexto("No hay horas libres para el día seleccionado.");
            app.Responder("Ok");
            TocarDia(app, laborable.Day);

            app.EsperarPagina(nameof(CitasPedirCitaHorasPage));
            app.EsperarTexto(Fecha(laborable));
            // Twenty-minute slots from 10:00 give 10:00, 10:20 and so on; the last one is 13:40,
            // which ends at 14:00.
            app.EsperarTexto("10:00 Dr. Javier Ramos");
            app.EsperarTexto("13:40 Dr. Javier Ramos");
        }

        [Fact]
        public async Task Sin_ser_paciente_la_hora_se_guarda_mientras_se_da_de_alta_y_luego_se_confirma()
        {
            await using var app = await AbrirCitasAsync();
            app.Tocar("No soy paciente");
            ElegirTraumatologia(app);
            // Dia is the first Monday to Thursday after today. From a Thursday, Friday is skipped
            // and the following Monday is picked.
            BuscarHoras(app, Dia);

            // Tapping a time without a session sends the user to registration while the server
            // holds that time.
            app.Tocar("11:00 Dr. Javier Ramos");
            app.EsperarPagina(nameof(LoginAltaUsuarioPage));
            app.EsperarTexto($"Le guardamos la hora del {Fecha(Dia)} a las 11:00");
            // Registration fields are found by their label or placeholder text.
            app.Escribir("Introduzca aquí su NIF", "00000000T");
            app.Escribir("Nombre", "Lucía");
            app.Escribir("Primer apellido", "Serna");
            app.Elegir("Sexo", "Femenino");
            app.Escribir("Día", "03");
            app.Escribir("Mes", "04");
            app.Escribir("Año", "1990");
            app.Escribir("Correo electrónico", "lucia.serna@correo.example");
            app.Escribir("Teléfono móvil", "600999000");
            app.Tocar("Enviar");
            app.EsperarTexto("Alta realizada");
            // After registration the held time goes straight to the confirmation page for the new
            // patient.
            app.Responder("Continuar");

            app.EsperarPagina(nameof(CitasDetalleCitaPage));
            app.EsperarTexto("Lucía Serna");
            app.Tocar("Confirmar cita");
            app.EsperarTexto("Su cita se ha registrado correctamente.");
            var paciente = app.Servidor.Estado.Datos.Pacientes.Single(p => p.Documento == "00000000T");
            // The new patient is found by the document entered, and the appointment must sit at
            // 11:00 on Dia with the expected doctor.
            Assert.Contains(app.Servidor.Estado.Datos.Citas, c => c.PacienteId == paciente.PacienteId && c.RecursoId == Ramos && c.FechaHora == Dia.AddHours(11));
        }

        [Fact]
        public async Task Un_paciente_revisa_y_confirma_su_cita()
        {
            await using var app = await AbrirCitasAsync();
            IniciarSesionAna(app);
            app.Tocar("Pedir cita");
            // Con otra aseguradora que la suya: no se pide tarjeta.
            ElegirTraumatologia(app, "Mutua General");
            BuscarHoras(app, Dia);

            app.Tocar("11:00 Dr. Javier Ramos");
            app.EsperarPagina(nameof(CitasDetalleCitaPage));
            app.EsperarTexto("Ana García López");
            app.EsperarTexto("Mutua General");
            app.EsperarTexto("Hospital Central");
            app.EsperarTexto("Traumatología");
            app.EsperarTexto("Dr. Javier Ramos");
            app.EsperarTexto($"{Fecha(Dia)} 11:00");
            app.Tocar("Confirmar cita");
            app.EsperarTexto("Su cita se ha registrado correctamente.");
            app.Responder("Ok");

            // After the success alert the app returns to the main menu; the Citas tile shows up
            // there as a tappable line.
            app.EsperarTexto("(toque) Citas");
            app.Tocar("Citas");
            app.EsperarPagina(nameof(MisCitasPage));
            app.EsperarTexto($"{Fecha(Dia)} 11:00 Traumatología Hospital Central Dr. Javier Ramos");
            // Ocupado must report the slot as taken, with null passed for its third argument.
            Assert.True(app.Servidor.Estado.Ocupado(Ramos, Dia.AddHours(11), null));
        }

        [Fact]
        public async Task Una_cita_de_prueba_desde_un_enlace_pide_el_aviso_y_muestra_la_preparacion()
        {
            // The same reference appears in the link test, where it opens this same page.
            const string enlace = "https://online.portalpacientes.example/public/pasarela.aspx?ReferenciaId=F0FAA99D-0C42-4A26-B3C8-91BBFCF60A1A";
            await using var app = await AbrirCitasAsync();
            IniciarSesionAna(app);

            // Sin marcar la casilla, continuar no pide la cita.
            app.Telefono.Enlace(enlace);
            app.EsperarPagina(nameof(CitasPruebaAutorizacionPage));
            app.EsperarTexto("Aviso de claustrofobia");
            // Without the box ticked, Continuar must leave for the main menu and book nothing.
            app.Tocar("Continuar");
            app.EsperarPagina(nameof(MenuPrincipalPage));

            app.Telefono.Enlace(enlace);
            app.EsperarPagina(nameof(CitasPruebaAutorizacionPage));
            app.EsperarTexto("Aviso de claustrofobia");
            // Ticking the box is the acknowledgement that lets Continuar show the preparation text
            // and the appointment description.
            app.Tocar("(casilla)");
            app.Tocar("Continuar");
            app.EsperarTexto("Retire relojes, pendientes y cualquier objeto metálico.");
            app.EsperarTexto("Resonancia magnética de rodilla derecha");
            app.Tocar("Seleccione el día");
            app.EsperarPagina(nameof(CitasPedirCitaCalendarioPage));
            app.EsperarTexto("Los días marcados tienen horas libres");
        }

        [Fact]
        public async Task Solo_se_ofrecen_las_horas_de_la_franja_y_de_los_facultativos_elegidos()
        {
            await using var app = await AbrirCitasAsync();
            app.Tocar("No soy paciente");
            ElegirTraumatologia(app);
            // Un facultativo que empieza a pasar consulta después de elegir los parámetros no está en la lista.
            lock (app.Servidor.Estado)
            {
                // Added under a lock on the server state after the parameters were chosen.
                // Although its schedule covers every day from 8 to 20, this doctor must not be
                // offered.
                app.Servidor.Estado.Datos.Medicos.Add(new Datos.Medico
                {
                    RecursoId = 20, NomRecurso = "Dra. Nueva", CentroId = 4, EspecialidadId = 3, Condiciones = { 1, 2 }, Duracion = 30,
                    Horario = { new Datos.Bloque { Dias = { 0, 1, 2, 3, 4, 5, 6 }, Desde = TimeSpan.FromHours(8), Hasta = TimeSpan.FromHours(20) } },
                });
            }

            // The start picker moves from 00:00 to 11:00 and the end picker from 23:00 to 12:00.
            BuscarHoras(app, Dia, "11:00", "12:00");
            app.EsperarTexto("11:40 Dr. Javier Ramos");
            var pantalla = app.Pantalla;
            Assert.Contains("11:00 Dr. Javier Ramos", pantalla);
            Assert.Contains("11:20 Dr. Javier Ramos", pantalla);
            // 10:40 is before the range and 12:00 is its end; an 11:30 slot could only come from
            // the new doctor's 30-minute slots.
            Assert.DoesNotContain("10:40", pantalla);
            Assert.DoesNotContain("12:00", pantalla);
            Assert.DoesNotContain("Dra. Nueva", pantalla);
            Assert.DoesNotContain("11:30", pantalla);

            // En la franja solo hay horas de la nueva: se avisa y se vuelve al calendario.
            app.Atras();
            // The pickers keep 11:00 and 12:00 after going back, so they are found by those values
            // and set to 15 to 17.
            BuscarHoras(app, Dia, "15:00", "17:00", "11:00", "12:00");
            app.EsperarTexto("No hay horas libres para el día seleccionado.");
            Assert.DoesNotContain("Dra. Nueva", app.Pantalla);
            app.Responder("Ok");
            // After the no-slots alert the app returns to the calendar, not to the list of times.
            app.EsperarPagina(nameof(CitasPedirCitaCalendarioPage));
        }

        [Fact]
        public async Task La_hora_guardada_se_libera_al_volver_a_las_horas()
        {
            await using var app = await AbrirCitasAsync();
            app.Tocar("No soy paciente");
            ElegirTraumatologia(app);
            BuscarHoras(app, Dia);

            app.Tocar("11:00 Dr. Javier Ramos");
            app.EsperarPagina(nameof(LoginAltaUsuarioPage));
            // A hold for this doctor and time exists on the server while registration is open.
            Assert.Contains(app.Servidor.Estado.Reservas, r => r.RecursoId == Ramos && r.Fecha == Dia.AddHours(11));

            app.Atras();
            app.EsperarPagina(nameof(CitasPedirCitaHorasPage));
            app.EsperarTexto("11:00 Dr. Javier Ramos");
            // Going back to the hours releases the hold, which empties the server's hold list.
            Assert.Empty(app.Servidor.Estado.Reservas);

            // Si otro paciente se la lleva antes de tocarla, no se guarda: se avisa y se sigue en las horas.
            lock (app.Servidor.Estado)
            {
                // Adds another patient's appointment at the same time under the state lock, so the
                // slot is taken before it is tapped.
                app.Servidor.Estado.Datos.Citas.Add(new Datos.Cita { CitaId = 100, PacienteId = 1002, RecursoId = Ramos, FechaHora = Dia.AddHours(11) });
            }
            app.Tocar("11:00 Dr. Javier Ramos");
            app.EsperarTexto("La hora elegida ya no está libre. Elija otra, por favor.");
            app.Responder("Ok");
            // Pagina() returns the page name before the first '|'. The app must stay on the hours
            // page, with no hold created.
            Assert.Equal(nameof(CitasPedirCitaHorasPage), app.Telefono.Pagina().Split('|')[0]);
            Assert.Empty(app.Servidor.Estado.Reservas);
        }

        [Fact]
        public async Task Si_la_hora_se_ha_ocupado_al_confirmar_se_avisa_y_se_vuelve_al_calendario()
        {
            await using var app = await AbrirCitasAsync();
            IniciarSesionAna(app);
            app.Tocar("Pedir cita");
            ElegirTraumatologia(app);
            BuscarHoras(app, Dia);
            app.Tocar("11:00 Dr. Javier Ramos");
            app.EsperarPagina(nameof(CitasDetalleCitaPage));

            lock (app.Servidor.Estado)
            {
                // Taking the slot after the detail page is open makes the conflict appear only at
                // confirmation.
                app.Servidor.Estado.Datos.Citas.Add(new Datos.Cita { CitaId = 100, PacienteId = 1002, RecursoId = Ramos, FechaHora = Dia.AddHours(11) });
            }
            app.Tocar("Confirmar cita");

            app.EsperarTexto("La hora elegida ya no está libre. Elija otra, por favor.");
            app.Responder("Ok");
            app.EsperarPagina(nameof(CitasPedirCitaCalendarioPage));
            // Only the other patient's appointment may exist at that time; none is created for
            // patient 1001.
            Assert.DoesNotContain(app.Servidor.Estado.Datos.Citas, c => c.PacienteId == 1001 && c.FechaHora == Dia.AddHours(11));
        }

        /// <summary>Instalación nueva: acepta los términos y abre Citas sin sesión.</summary>
        static async Task<AppEnTelefono> AbrirCitasAsync()
        {
            var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            app.Tocar("Citas");
            // Returns once the no-session Citas page is open, which is the starting point every
            // test here expects.
            app.EsperarPagina(nameof(CitasNoLoginPage));
            return app;
        }

        /// <summary>Desde Citas sin sesión, entra como Ana y vuelve a Citas (Mis citas).</summary>
        static void IniciarSesionAna(AppEnTelefono app)
        {
            app.Tocar("Soy paciente y tengo acceso online");
            // The third argument selects the alias login mode.
            app.IniciarSesion("anagarcia", "Ana.2024", "Alias");
            app.EsperarMenu();
            app.Tocar("Citas");
            app.EsperarPagina(nameof(MisCitasPage));
        }

        /// <summary>Hospital Central, la compañía (Privado), Traumatología, revisión, cualquier facultativo; abre el calendario.</summary>
        static void ElegirTraumatologia(AppEnTelefono app, string compania = "Privado")
        {
            // Each wait for a brace list makes sure the options have arrived from the server
            // before the next choice is made.
            app.EsperarPagina(nameof(CitasParametrosPage));
            app.EsperarTexto("{Hospital Central | Clínica Norte | Hospital Sur}");
            app.Elegir("Centro", "Hospital Central");
            app.EsperarTexto("{Privado | Aseguradora Salud Plus | Mutua General}");
            app.Elegir("Compañía", compania);
            app.Elegir("Especialidad", "Traumatología");
            app.EsperarTexto("{Primera consulta | Revisión}");
            app.Elegir("Tipo de consulta", "Revisión");
            // The doctor list is checked before Continuar, so the calendar opens with any doctor
            // allowed.
            app.EsperarTexto("{Cualquier facultativo | Dr. Javier Ramos}");
            app.Tocar("Continuar");
            app.EsperarPagina(nameof(CitasPedirCitaCalendarioPage));
        }

        /// <summary>Toca el día del mes que muestra el calendario (por su número en pantalla: un número solo es eso).</summary>
        static void TocarDia(AppEnTelefono app, int dia)
        {
            // Single throws unless exactly one grid button ends in that number, alone or followed
            // by "(marcado)".
            var linea = app.Pantalla.Split('\n').Single(l => l.EndsWith($"] (botón) {dia}", StringComparison.Ordinal) || l.EndsWith($"] (botón) {dia} (marcado)", StringComparison.Ordinal));
            // The text between the opening character and ']' is the button's handle, so a line
            // "[abc] (botón) 17" taps "abc".
            app.Tocar(linea.Substring(1, linea.IndexOf(']') - 1));
        }

        /// <summary>En el calendario, elige el día y la franja (cambiando las horas que muestra) y busca con la lupa.</summary>
        static void BuscarHoras(AppEnTelefono app, DateTime dia, string desde = null, string hasta = null, string desdeAntes = "00:00", string hastaAntes = "23:00")
        {
            // The calendar must be ready before the date picker is changed.
            app.EsperarTexto("Los días marcados tienen horas libres");
            app.Elegir("(fecha)", Fecha(dia));
            // hasta must be given whenever desde is. Both pickers are found by the values they
            // show at that moment.
            if (desde != null)
            {
                app.Elegir(desdeAntes, desde);
                app.Elegir(hastaAntes, hasta);
            }
            app.Tocar("ic_buscar.png");
            app.EsperarPagina(nameof(CitasPedirCitaHorasPage));
            app.EsperarTexto(Fecha(dia));
        }
    }
}
