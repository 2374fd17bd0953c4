/*
 * Follows an ambulance request from the menu. Every test first validates the mobile number through
 * SMS, because a request without a validated number is diverted to ValidacionSMSPage. Afterwards,
 * an emergency is sent with the address of the phone's position, and the request's status page is
 * watched. The server's status is made to move by ageing the stored request with Avanzar, instead
 * of waiting, because each state lasts an hour. The last test covers the phone alternative that
 * lists emergency centres and dials one.
 */
using AppPacientes.Views;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>Ambulancia: pedirla con la dirección de la posición, seguir su estado, pedirla por teléfono (J30-J32).</summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class AmbulanciaTests
    {
        /// <summary>
        /// Abre la app, acepta los términos y valida el teléfono, que la ambulancia pide antes (el servidor no mueve
        /// las peticiones por sí solo: una hora por estado).
        /// </summary>
        static async Task<AppEnTelefono> AbrirConTelefonoValidadoAsync()
        {
            var app = await AppEnTelefono.AbrirAsync();
            // At 3600 seconds per state, the status never changes during a test unless Avanzar
            // moves the creation time back.
            app.Servidor.Estado.Datos.Configuracion.SegundosEstadoAmbulancia = 3600;
            app.AceptarTerminos();
            app.Tocar("Pedir ambulancia");
            app.EsperarTexto("Su teléfono móvil no está validado");
            app.Responder("Ok");
            app.EsperarPagina(nameof(ValidacionSMSPage));
            // The number is typed without a prefix, and the server's mailbox records it with
            // country prefix 34, as the next lookup shows.
            app.Escribir("Ejemplo", "600111222");
            app.Tocar("(botón) Validar");
            app.Responder("Sí");
            app.EsperarTexto("Escriba el código");
            // A debug-mode dialog may appear once the phone settles, and it is dismissed only if
            // present, so this works in either build.
            app.Telefono.EsperarQuieto();
            if (app.Pantalla.Contains("MODO DEBUG ACTIVO"))
                app.Responder("Ok");
            // The SMS code is read from the server's mailbox and typed as the user would.
            app.Escribir("Escriba el código", app.Servidor.Buzon.Ultimo("34600111222").Codigo);
            app.Tocar("(botón) Validar");
            app.EsperarTexto("se ha validado correctamente");
            app.Responder("Ok");
            app.EsperarMenu();
            return app;
        }

        static void PedirEmergencia(AppEnTelefono app)
        {
            app.Tocar("Pedir ambulancia");
            app.EsperarPagina(nameof(PedirAmbulanciaPage));
            // Choosing the type waits until the address resolved from the phone's position is
            // shown.
            app.EsperarTexto("Puerta del Sol, 28013 Madrid");
            app.Tocar("Emergencia vital");
            app.EsperarPagina(nameof(PedirAmbulanciaEstadoPage));
        }

        /// <summary>Lleva la petición n pasos de estado adelante en el servidor.</summary>
        static void Avanzar(AppEnTelefono app, int pasos)
        {
            var ambulancias = app.Servidor.Estado.Ambulancias;
            // Records are replaced with a changed copy through with, and only the first request is
            // aged; pasos 2 moves Creada two hours back, which is two states at one hour each.
            ambulancias[0] = ambulancias[0] with { Creada = ambulancias[0].Creada.AddHours(-pasos) };
        }

        [Fact]
        public async Task Sin_telefono_validado_pide_validarlo_y_luego_envia_la_emergencia_con_la_direccion_de_la_posicion()
        {
            await using var app = await AbrirConTelefonoValidadoAsync();

            PedirEmergencia(app);

            app.EsperarTexto("En trámite");
            Assert.Contains("Emergencia vital", app.Pantalla);
            var peticion = Assert.Single(app.Servidor.Estado.Ambulancias);
            // An emergency is stored as type 0, with the country appended to the shown address and
            // with the phone number including prefix 34.
            Assert.Equal((0, "Puerta del Sol, 28013 Madrid, España", "34600111222"), (peticion.Tipo, peticion.Direccion, peticion.Telefono));
        }

        [Fact]
        public async Task El_estado_sigue_a_la_peticion_y_al_cerrarse_vuelve_la_pagina_de_pedirla()
        {
            await using var app = await AbrirConTelefonoValidadoAsync();
            PedirEmergencia(app);
            app.EsperarTexto("En trámite");

            // One hour in shows "En camino"; two more, three in total, close the request, and the
            // app returns to the page for asking for one.
            Avanzar(app, 1);
            app.EsperarTexto("En camino");
            Avanzar(app, 2);

            app.EsperarPagina(nameof(PedirAmbulanciaPage));
        }

        [Fact]
        public async Task El_menu_abre_el_estado_mientras_la_peticion_sigue_abierta_y_la_pagina_de_pedirla_cuando_termina()
        {
            await using var app = await AbrirConTelefonoValidadoAsync();
            PedirEmergencia(app);
            app.Atras();
            app.EsperarMenu();

            // While the request is open, the menu entry leads to the status page instead of the
            // request page.
            app.Tocar("Pedir ambulancia");
            app.EsperarPagina(nameof(PedirAmbulanciaEstadoPage));
            app.Atras();
            app.EsperarMenu();
            // «Paciente recogido» (estado 5) ya cuenta como terminada.
            Avanzar(app, 2);
            app.Tocar("Pedir ambulancia");
            app.EsperarPagina(nameof(PedirAmbulanciaPage));
        }

        [Fact]
        public async Task Por_telefono_muestra_los_centros_con_urgencias_y_llama_al_elegido()
        {
            await using var app = await AbrirConTelefonoValidadoAsync();
            app.Tocar("Pedir ambulancia");
            app.EsperarPagina(nameof(PedirAmbulanciaPage));

            app.Tocar("Solicitar por teléfono");
            app.EsperarPagina(nameof(ListaCentrosUrgenciasPage));
            app.EsperarTexto("HOSPITAL CENTRAL (910000112)");
            app.Tocar("HOSPITAL SUR (910000113)");

            // Tapping a centre opens the dialer with a tel: URI of that centre's number, which the
            // phone records among its notices.
            Assert.Contains("Marcador de teléfono: tel:910000113", app.Telefono.Avisos);
        }
    }
}
