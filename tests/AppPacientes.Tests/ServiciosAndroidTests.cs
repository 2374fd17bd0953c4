using AppPacientes.Views;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>
    /// Los servicios de la cabecera Android (J42), registrados en MainActivity y alcanzados desde el código compartido.
    /// Geolocator se alcanza en AmbulanciaTests; PushNotification y FileHandler en NotificacionesEnlacesTests.
    /// </summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class ServiciosAndroidTests
    {
        [Fact]
        public async Task Dispositivo_teclado_registro_e_idioma_llegan_a_los_servicios_de_Android()
        {
            await using var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();

            // DeviceInfo y Networking: el dispositivo queda registrado con el id que llevan las peticiones.
            app.EsperarServidor(e => e.Dispositivos.Values.Any(d => d.Info != null), "El dispositivo no se registra");
            var (id, dispositivo) = Assert.Single(app.Servidor.Estado.Dispositivos);
            Assert.Equal(id, dispositivo.Info?.DispositivoId);
            Assert.False(string.IsNullOrWhiteSpace(dispositivo.Info.DeviceModel));

            // InputService: una contraseña errónea esconde el teclado.
            app.Tocar("Citas");
            app.EsperarPagina(nameof(CitasNoLoginPage));
            app.Tocar("Soy paciente y tengo acceso online");
            app.EsperarPagina(nameof(LoginPage));
            app.Tocar("Número de paciente");
            app.Escribir("Número de paciente", "1001");
            app.Intro();
            app.EsperarTexto("Contraseña:");
            app.Escribir("Contraseña", "Mala.2024");
            Assert.Contains("(teclado en pantalla)", app.Pantalla);
            app.Intro();
            app.EsperarTexto("no son correctos");
            Assert.DoesNotContain("(teclado en pantalla)", app.Pantalla);

            // DeviceLog: el registro de la app va al logcat del teléfono.
            Assert.Contains("LOG.INFO:", File.ReadAllText(Path.Combine(app.Telefono.CarpetaDatos, "logcat.txt")));

            // Localize: con el teléfono en inglés, la app arranca en inglés.
            app.Telefono.Matar();
            Environment.SetEnvironmentVariable("APPPACIENTES_IDIOMA", "en_GB");
            try
            {
                app.Telefono.Abrir();
                app.EsperarPagina(nameof(MenuPrincipalPage));
                app.EsperarTexto("Request ambulance");
            }
            finally
            {
                Environment.SetEnvironmentVariable("APPPACIENTES_IDIOMA", null);
            }
        }
    }
}
