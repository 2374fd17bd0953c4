/*
 * Checks the medication area: the list of prescriptions, the page that asks for start and meal
 * times, the list of doses it computes and adding doses to the phone calendar.
 * AbrirMedicacionAsync opens a fresh app, lets a test edit server prescriptions before the terms
 * are accepted, then logs in by alias and waits for the list. Tomas reads the dose rows back from
 * the screen and Medicamento finds a prescription on the server by its id, so tests compare what
 * the app shows with what it stored. Expected dates come from DateTime.Today, while the theory
 * pins a fixed start date so its counts do not depend on today.
 */
using AppPacientes.Views;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>Mi medicación (J25-J27): la lista, el inicio y las horas, las tomas y el calendario.</summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class MedicacionTests
    {
        /// <summary>Ana entra en Mi medicación desde el menú, iniciando sesión por el camino.</summary>
        static async Task<AppEnTelefono> AbrirMedicacionAsync(Action<AppEnTelefono> preparar = null)
        {
            var app = await AppEnTelefono.AbrirAsync();
            // Runs before the terms and the login, so the list the app loads already reflects the
            // changes.
            preparar?.Invoke(app);
            app.AceptarTerminos();
            app.TocarSeccionSinSesion("Mi medicación");
            app.IniciarSesion("anagarcia", "Ana.2024", "Alias");
            app.EsperarPagina(nameof(MiMedicacionPage));
            // Waiting for Ibuprofeno makes sure the list has loaded, not just the page.
            app.EsperarTexto("Ibuprofeno");
            return app;
        }

        /// <summary>Las tomas en pantalla, por su fecha y hora.</summary>
        static List<string> Tomas(AppEnTelefono app) =>
            app.Pantalla.Split('\n').Where(l => l.Contains("(elemento)")).Select(l => l.Split(", ")[1].Substring(0, 16)).ToList();

        /// <summary>
        /// Single throws if the id is missing or repeated, so it must not be called for a
        /// prescription a test has removed.
        /// </summary>
        static Servidor.Datos.Medicamento Medicamento(AppEnTelefono app, int recetaId) => app.Servidor.Estado.Datos.Medicacion.Single(m => m.RecetaId == recetaId);

        [Fact]
        public async Task Mi_medicacion_lista_los_medicamentos_y_el_de_si_precisa_lo_avisa()
        {
            await using var app = await AbrirMedicacionAsync();

            Assert.Contains("Omeprazol 20 mg cápsulas", app.Pantalla);
            Assert.Contains("Amoxicilina 500 mg comprimidos", app.Pantalla);
            Assert.Contains("Hasta 4 semanas", app.Pantalla);
            app.Tocar("Paracetamol");
            app.EsperarTexto("Este medicamento se toma solo si lo precisa.");
            app.Responder("Ok");
            // Pagina returns a "|"-separated string whose first part is the page name; the page
            // must be unchanged after the as-needed warning.
            Assert.Equal(nameof(MiMedicacionPage), app.Telefono.Pagina().Split('|')[0]);
        }

        [Fact]
        public async Task Un_medicamento_sin_empezar_pide_el_inicio_y_las_comidas_y_guarda_las_fechas_en_el_servidor()
        {
            await using var app = await AbrirMedicacionAsync();
            var hoy = DateTime.Today.ToString("dd/MM/yyyy");

            app.Tocar("Ibuprofeno");
            app.EsperarPagina(nameof(MiMedicacionHorasPage));
            // Moves the lunch time from 13:00 to 14:00, and the second dose of each day follows
            // it.
            app.Elegir("Horas: 13:00", "14:00");
            app.Tocar("Calcular");
            app.EsperarPagina(nameof(MiMedicacionTomasPage));
            app.EsperarTexto("¿Desea añadir todas las tomas a su calendario?");
            app.Responder("No");

            // Tomas keeps the screen lines marked "(elemento)" and takes the first 16 characters
            // of their second comma-separated field, "dd/MM/yyyy HH:mm", e.g. "31/01/2027 08:00".
            var tomas = Tomas(app);
            // Fifteen doses are five days of three, from today through today plus 4, first at
            // 08:00 and last at 21:00.
            Assert.Equal(15, tomas.Count);
            Assert.Equal(new[] { hoy + " 08:00", hoy + " 14:00", hoy + " 21:00" }, tomas.Take(3));
            Assert.Equal(DateTime.Today.AddDays(4).ToString("dd/MM/yyyy") + " 21:00", tomas[^1]);
            // The computed start and end are stored on the server's prescription 504 as date and
            // time strings.
            var ibuprofeno = Medicamento(app, 504);
            Assert.Equal((hoy, "08:00", DateTime.Today.AddDays(4).ToString("dd/MM/yyyy"), "21:00"),
                (ibuprofeno.FechaDesde, ibuprofeno.HoraDesde, ibuprofeno.FechaHasta, ibuprofeno.HoraHasta));
        }

        [Fact]
        public async Task Las_tomas_van_al_calendario_una_y_todas()
        {
            await using var app = await AbrirMedicacionAsync();

            app.Tocar("Omeprazol");
            app.EsperarPagina(nameof(MiMedicacionTomasPage));
            var tomas = Tomas(app);
            Assert.Equal(28, tomas.Count);
            // Tapping one dose row offers to add just that dose; the event text is checked against
            // the row's date and time.
            app.Tocar(tomas[1]);
            app.Responder("Sí");
            app.EsperarTexto("El recordatorio se ha añadido a su calendario.");
            app.Responder("Ok");
            Assert.Contains(app.Telefono.Avisos, a => a.Contains("evento \"Omeprazol 20 mg cápsulas, 1 cápsula\" el " + tomas[1]));

            app.Tocar("Añadir todas al calendario");
            app.Responder("Sí");
            app.EsperarTexto("Las tomas se han añadido a su calendario.");
            // The single event plus the 28 added by "all" gives 29 Omeprazol events.
            Assert.Equal(29, app.Telefono.Avisos.Count(a => a.Contains("evento \"Omeprazol")));
        }

        /// <summary>Las tomas por posología y duración (días, semanas, meses de calendario, indefinida), desde el 31/01/2027 a las 08:00.</summary>
        [Theory]
        [InlineData(31, 1, 1, 3, "01/02/2027 00:00")]
        [InlineData(16, 2, 2, 14, "13/02/2027 08:00")]
        [InlineData(16, 1, 3, 28, "27/02/2027 08:00")]
        [InlineData(12, 5, -1, 1, "31/01/2027 08:00")]
        public async Task Las_tomas_salen_de_la_posologia_y_la_duracion(int posologiaId, int duracion, int duracionTipo, int cuantas, string ultima)
        {
            // Prescription 501 is rewritten with the row's posology and duration, starting
            // 31/01/2027 at 08:00, so tapping it opens the doses page directly.
            await using var app = await AbrirMedicacionAsync(app =>
            {
                var omeprazol = Medicamento(app, 501);
                (omeprazol.FechaDesde, omeprazol.HoraDesde, omeprazol.PosologiaId, omeprazol.Duracion, omeprazol.DuracionTipo) = ("31/01/2027", "08:00", posologiaId, duracion, duracionTipo);
            });

            app.Tocar("Omeprazol");
            app.EsperarPagina(nameof(MiMedicacionTomasPage));

            var tomas = Tomas(app);
            // For example, the row with duration 1 and type 3 expects 28 doses from 31/01/2027
            // ending 27/02/2027; 2027 is not a leap year, so February has 28 days.
            Assert.Equal(cuantas, tomas.Count);
            Assert.Equal(("31/01/2027 08:00", ultima), (tomas[0], tomas[^1]));
        }

        /// <summary>
        /// Una receta con fecha de inicio la conserva; las horas que faltan (la de la toma, o las comidas que el teléfono
        /// no sabe) se piden antes de las tomas; si el servidor no guarda las fechas, se avisa y se vuelve a la lista.
        /// </summary>
        [Fact]
        public async Task Con_fecha_de_receta_se_piden_las_horas_que_faltan_y_un_fallo_al_guardar_vuelve_a_la_lista()
        {
            await using var app = await AbrirMedicacionAsync(app =>
            {
                // 502 gets only a start date and 504 a date and hour, covering both kinds of
                // missing time.
                Medicamento(app, 502).FechaDesde = "20/01/2027";
                (Medicamento(app, 504).FechaDesde, Medicamento(app, 504).HoraDesde) = ("20/01/2027", "08:00");
            });

            app.Tocar("Ibuprofeno");
            app.EsperarPagina(nameof(MiMedicacionHorasPage));
            // 504 already has a dose hour, so only the meal times are asked for.
            Assert.Contains("¿A qué hora come?", app.Pantalla);
            // Removing 504 from the server makes saving its dates fail, which brings the error and
            // the return to the list.
            app.Servidor.Estado.Datos.Medicacion.RemoveAll(m => m.RecetaId == 504);
            app.Tocar("Calcular");
            app.EsperarTexto("No se ha podido realizar la petición.");
            app.Responder("Ok");
            app.EsperarPagina(nameof(MiMedicacionPage));

            app.EsperarTexto("Amoxicilina");
            app.Tocar("Amoxicilina");
            app.EsperarPagina(nameof(MiMedicacionHorasPage));
            // The prescription's date is kept and shown; only the hour is chosen.
            Assert.Contains("(fecha) 20/01/2027", app.Pantalla);
            app.Elegir("Horas: 08:00", "10:00");
            app.Tocar("Calcular");
            app.EsperarPagina(nameof(MiMedicacionTomasPage));
            app.EsperarTexto("¿Desea añadir todas las tomas a su calendario?");
            app.Responder("No");
            Assert.Equal("20/01/2027 10:00", Tomas(app)[0]);
            // The chosen hour is saved next to the date that was kept.
            Assert.Equal(("20/01/2027", "10:00"), (Medicamento(app, 502).FechaDesde, Medicamento(app, 502).HoraDesde));
        }
    }
}
