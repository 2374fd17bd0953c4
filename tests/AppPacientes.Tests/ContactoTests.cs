/*
 * Covers the contact page: the call-centre hours taken from the server, the centre phone lists,
 * the "Llámame" call-back request and the web form opened inside the app. AbrirContacto leaves the
 * page ready once its hours are shown. EntrarComoAna logs patient 1001 in through a section that
 * needs a session and returns to the menu, so a test can compare the page before and after login.
 * The call-back test first validates the mobile through SMS, since the button stays disabled until
 * then.
 */
using AppPacientes.Views;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>Contacto: teléfonos, formulario web, horario, «llámame» y la página web dentro de la app (J34-J36).</summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class ContactoTests
    {
        /// <summary>Acepta los términos y entra como Ana (1001) desde una sección que pide sesión; vuelve al menú.</summary>
        static async Task<AppEnTelefono> AbrirConAnaAsync()
        {
            var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            EntrarComoAna(app);
            return app;
        }

        static void EntrarComoAna(AppEnTelefono app)
        {
            app.TocarSeccionSinSesion("Mi medicación");
            app.IniciarSesion("1001", "Ana.2024");
            app.EsperarPagina(nameof(MiMedicacionPage));
            app.Atras();
            app.EsperarPagina(nameof(MenuPrincipalPage));
        }

        static void AbrirContacto(AppEnTelefono app)
        {
            app.Tocar("ic_telefono.png");
            app.EsperarPagina(nameof(ContactoPage));
            app.EsperarTexto("Horario de atención");
        }

        [Fact]
        public async Task Contacto_muestra_el_horario_del_servidor_y_los_telefonos_de_los_centros()
        {
            await using var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            // DiaFinCallCenter 6 is shown as "sábado", and the 20:00 end is the server's own
            // value, since this test leaves it unchanged.
            app.Servidor.Estado.Datos.Configuracion.Contacto.DiaFinCallCenter = 6;
            app.Servidor.Estado.Datos.Configuracion.Contacto.HoraInicioCallCenter = "09:00";

            // Sin sesión, los teléfonos de todos los centros.
            AbrirContacto(app);
            app.EsperarTexto("de lunes a sábado, de 09:00 a 20:00");
            app.Tocar("Teléfono");
            app.EsperarPagina(nameof(ListaCentrosUrgenciasPage));
            app.Tocar("HOSPITAL SUR (910000004)");
            Assert.Contains("Marcador de teléfono: tel:910000004", app.Telefono.Avisos);
            // Two steps back: from the phone list to the contact page, then to the menu.
            app.Atras();
            app.Atras();

            // Con sesión, los de los centros del paciente.
            EntrarComoAna(app);
            AbrirContacto(app);
            // With a session but no validated mobile, the page warns and disables "Llámame".
            Assert.Contains("Su teléfono móvil no está validado", app.Pantalla);
            Assert.Contains("Llámame (desactivado)", app.Pantalla);
            app.Tocar("Teléfono");
            app.EsperarPagina(nameof(ListaCentrosUrgenciasPage));
            app.EsperarTexto("HOSPITAL CENTRAL (910000001)");
            // With a session, only the patient's own centres are listed.
            Assert.DoesNotContain("HOSPITAL SUR", app.Pantalla);
        }

        /// <summary>Con el teléfono validado se pide una franja (el horario acaba a las 23: la lista llega a las 23:00);
        /// una franja que el servidor rechaza da el error y la lista de teléfonos.</summary>
        [Fact]
        public async Task Llamame_con_el_telefono_validado_registra_la_peticion()
        {
            await using var app = await AbrirConAnaAsync();
            // An end of 23:00 lets the hour pickers reach 23:00, which the later wait relies on.
            app.Servidor.Estado.Datos.Configuracion.Contacto.HoraFinCallCenter = "23:00";
            AbrirContacto(app);
            app.Tocar("Validar teléfono móvil");
            app.EsperarPagina(nameof(ValidacionSMSPage));
            app.Escribir("Ejemplo", "600111222");
            app.Tocar("(botón) Validar");
            app.Responder("Sí");
            // The validation-code dialog is dismissed before the code from the server's mailbox is
            // typed.
            app.EsperarTexto("Código de validación");
            app.Responder("Ok");
            app.Escribir("Escriba el código", app.Servidor.Buzon.Ultimo("34600111222").Codigo);
            app.Tocar("(botón) Validar");
            app.EsperarTexto("se ha validado correctamente");
            app.Responder("Ok");
            app.EsperarPagina(nameof(MenuPrincipalPage));
            AbrirContacto(app);

            app.EsperarTexto("Horas: 23:00");
            // Pickers are addressed by their current text: the start picker showing 08:00 is set
            // to 10:00, and the end stays at 23:00.
            app.Elegir("Horas: 08:00", "10:00");
            app.Tocar("Llámame");

            app.EsperarTexto("Hemos recibido su solicitud");
            var llamada = Assert.Single(app.Servidor.Estado.Llamadas);
            // The call is stored with the number without prefix, the window from 10:00 to 23:00,
            // and patient 1001.
            Assert.Equal(("600111222", TimeSpan.FromHours(10), TimeSpan.FromHours(23), 1001),
                (llamada.Telefono, llamada.DesdeHoraLlamada, llamada.HastaHoraLlamada, llamada.PacienteId));
            app.Responder("Ok");
            // Setting the end to 09:00, before the 10:00 start, makes the server refuse the
            // request, and the app then shows the phone list.
            app.Elegir("Horas: 23:00", "09:00");
            app.Tocar("Llámame");
            app.EsperarTexto("No se ha podido registrar su solicitud");
            app.Responder("Ok");
            app.EsperarPagina(nameof(ListaCentrosUrgenciasPage));
        }

        [Fact]
        public async Task El_formulario_web_de_contacto_se_abre_dentro_de_la_app()
        {
            await using var app = await AbrirConAnaAsync();
            AbrirContacto(app);

            app.Tocar("Correo electrónico");

            app.EsperarPagina(nameof(NavegadorWebPage));
            Assert.Contains("== Portal del Paciente [NavegadorWebPage] ==", app.Pantalla);
            // The in-app browser shows the address it loaded, marked "(web)".
            app.EsperarTexto("(web) https://www.hospital.example/contacto");
        }
    }
}
