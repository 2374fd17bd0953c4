/*
 * Covers the document lists of "Mi historial" and "Mis documentos" for a logged-in patient, and
 * opening a document in the phone's file viewer. AbrirSeccionAsync logs in by alias on the way
 * into a section. MostrarDesde changes the start date and waits for the list to reload. Lista
 * reduces the screen to group headers and document lines, so whole lists can be compared. The
 * dates of the documents are relative to today, and Fecha formats them as the screen shows them.
 * The last test removes a document on the server to check the error path.
 */
using AppPacientes.Views;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>Mi historial y Mis documentos (J28, J29): los documentos desde una fecha, por tipo, y abrir uno.</summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class HistorialTests
    {
        /// <summary>Ana entra en la sección del menú, iniciando sesión por el camino.</summary>
        static async Task<AppEnTelefono> AbrirSeccionAsync(string seccion, string pagina)
        {
            var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            app.TocarSeccionSinSesion(seccion);
            // The login uses the alias mode, not the patient number.
            app.IniciarSesion("anagarcia", "Ana.2024", "Alias");
            app.EsperarPagina(pagina);
            return app;
        }

        /// <summary>Elige la fecha desde la que se muestran los documentos y espera a que la lista se recargue.</summary>
        static void MostrarDesde(AppEnTelefono app, DateTime fecha)
        {
            // The date is entered as dd/MM/yyyy, and the wait for the field and then for a quiet
            // phone makes sure the list has reloaded.
            app.Elegir("(fecha)", fecha.ToString("dd/MM/yyyy"));
            app.EsperarTexto("(fecha) " + fecha.ToString("dd/MM/yyyy"));
            app.Telefono.EsperarQuieto();
        }

        /// <summary>
        /// Fecha(-40) is the date 40 days before today, formatted like the list's dates.
        /// </summary>
        static string Fecha(int dias) => DateTime.Today.AddDays(dias).ToString("dd/MM/yyyy");

        /// <summary>Los grupos y documentos de la lista, como se ven.</summary>
        static string[] Lista(AppEnTelefono app) => app.Pantalla.Split('\n').Where(l => l.StartsWith("-- ") || l.Contains("(elemento) "))
            .Select(l => l.Contains("(elemento) ") ? l.Substring(l.IndexOf("(elemento) ") + 11) : l).ToArray();

        static void EsperarVisor(AppEnTelefono app, string fichero)
        {
            // The document is expected in the phone's cache folder, opened as application/pdf; the
            // search runs on a copy of the notices.
            var aviso = $"Visor de ficheros abre {Path.Combine(app.Telefono.CarpetaDatos, "cache", fichero)} (application/pdf)";
            app.Esperar(() => app.Telefono.Avisos.ToArray().Contains(aviso), "El teléfono no abre " + fichero);
        }

        [Fact]
        public async Task Mi_historial_muestra_los_informes_desde_una_fecha_por_tipo_y_abre_uno()
        {
            await using var app = await AbrirSeccionAsync("Mi historial", nameof(MiHistorialPage));

            app.EsperarTexto("Informe de alta hospitalaria");
            // The default view shows the documents 40 and 90 days old but not the one 400 days
            // old, so the default start lies between 90 and 400 days back.
            Assert.Equal(new[] { "-- Informe", Fecha(-40) + " Informe de alta hospitalaria", "-- Analítica", Fecha(-90) + " Analítica completa" }, Lista(app));
            MostrarDesde(app, DateTime.Today.AddDays(-500));
            app.EsperarTexto("Informe de dermatología");
            // From 500 days back, the old report joins its group, and the group is listed newest
            // first.
            Assert.Equal(new[] { "-- Informe", Fecha(-40) + " Informe de alta hospitalaria", Fecha(-400) + " Informe de dermatología", "-- Analítica", Fecha(-90) + " Analítica completa" }, Lista(app));
            MostrarDesde(app, DateTime.Today.AddDays(-10));
            // From 10 days back, no document qualifies and the empty message appears.
            app.EsperarTexto("No hay documentos.");
            MostrarDesde(app, DateTime.Today.AddDays(-50));
            app.EsperarTexto("Informe de alta hospitalaria");
            // From 50 days back, only the 40-day report is left, and the now empty "Analítica"
            // group is not shown.
            Assert.Equal(new[] { "-- Informe", Fecha(-40) + " Informe de alta hospitalaria" }, Lista(app));

            app.Tocar("Informe de alta hospitalaria");
            EsperarVisor(app, "documento_4_1.pdf");
            // The cached copy must be byte-for-byte the file the server serves.
            Assert.Equal(File.ReadAllBytes(Path.Combine(app.Servidor.Estado.Directorio, "documentos", "informe-alta.pdf")),
                File.ReadAllBytes(Path.Combine(app.Telefono.CarpetaDatos, "cache", "documento_4_1.pdf")));

            // Con la app en inglés y el teléfono en español, el calendario de la fecha se abre en inglés.
            app.Tocar("ic_configuracion.png");
            app.EsperarPagina(nameof(ConfiguracionPage));
            app.EsperarSinTexto("(cargando...)");
            app.Elegir("Idioma", "English");
            app.EsperarPagina("Home");
            app.Tocar("My history");
            app.EsperarPagina(nameof(MiHistorialPage));
            // The calendar follows the app's language, not the phone's, so it opens as "en".
            app.EsperarTexto("[calendario en en]");
        }

        [Fact]
        public async Task Mis_documentos_muestra_los_de_su_seccion_y_abre_uno()
        {
            await using var app = await AbrirSeccionAsync("Mis documentos", nameof(MisDocumentosPage));

            app.EsperarTexto("Justificante de asistencia");
            Assert.Equal(new[] { "-- Justificante", Fecha(-5) + " Justificante de asistencia", "-- Consentimiento", Fecha(-15) + " Consentimiento informado" }, Lista(app));

            app.Tocar("Consentimiento informado");
            EsperarVisor(app, "documento_4_4.pdf");
        }

        [Fact]
        public async Task Un_documento_que_el_servidor_no_da_se_avisa_como_error()
        {
            await using var app = await AbrirSeccionAsync("Mis documentos", nameof(MisDocumentosPage));
            app.EsperarTexto("Justificante de asistencia");

            // The server no longer has the document behind the tapped entry, so the download fails
            // with the generic error.
            app.Servidor.Estado.Datos.Documentos.RemoveAll(d => d.Id == 5);
            app.Tocar("Justificante de asistencia");
            app.EsperarTexto("No se ha podido realizar la petición.");
            // After the error, no file viewer was opened.
            Assert.DoesNotContain(app.Telefono.Avisos, a => a.StartsWith("Visor de ficheros"));
        }
    }
}
