using AppPacientes.Views;
using Lanzador;
using Servidor;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>
    /// La app recién instalada en el teléfono sustituto (carpeta de datos nueva), con su propio servidor
    /// sustituto, abierta desde su icono como lo haría un usuario: Android arranca MainApplication y MainActivity.
    /// Se maneja como en pantalla: tocar por texto o número, escribir, elegir, responder diálogos, atrás, esperar.
    /// La app corre en su propio contexto de carga: las pruebas no leen sus clases estáticas, sólo la pantalla,
    /// el servidor (Servidor.Estado, Servidor.Buzon) y lo que el teléfono muestra (Telefono.Avisos, Bandeja).
    /// Las pruebas que la usan van en la colección <see cref="Coleccion"/>, una tras otra, porque la dirección
    /// del servidor llega a la app por la variable de entorno APPPACIENTES_SERVIDOR.
    /// </summary>
    public sealed class AppEnTelefono : IAsyncDisposable
    {
        public const string Coleccion = "Teléfono";

        AppEnTelefono(ServidorApp servidor, Telefono telefono)
        {
            Servidor = servidor;
            Telefono = telefono;
        }

        public ServidorApp Servidor { get; }

        public Telefono Telefono { get; }

        /// <summary>Arranca un servidor (datos de demostración por defecto), instala la app y la abre.</summary>
        public static async Task<AppEnTelefono> AbrirAsync(string datosServidor = null)
        {
            var telefono = new Telefono(Path.Combine(Path.GetTempPath(), "AppPacientes.Tests", Guid.NewGuid().ToString("N")));
            var servidor = await ServidorApp.ArrancarAsync(datosServidor, buzonPath: Path.Combine(telefono.CarpetaDatos, "..", Path.GetFileName(telefono.CarpetaDatos) + ".buzon.txt")).ConfigureAwait(false);
            Environment.SetEnvironmentVariable("APPPACIENTES_SERVIDOR", servidor.DireccionBase);
            Environment.SetEnvironmentVariable("APPPACIENTES_GEOCODIFICACION", servidor.DireccionRaiz + "maps/api/geocode/json");
            telefono.Abrir();
            return new AppEnTelefono(servidor, telefono);
        }

        public string Pantalla => Telefono.Pantalla();

        void Fallar(string motivo) => Assert.Fail($"{motivo}\nPantalla:\n{Pantalla}\nFuera de la app:\n{string.Join("\n", Telefono.Avisos)}");

        void Hecho(string error)
        {
            if (error != null)
                Fallar(error);
            Telefono.EsperarQuieto();
        }

        /// <summary>Espera a que delante haya una página de ese tipo (nombre de la clase) o título.</summary>
        public void EsperarPagina(string tipoOTitulo, int segundos = 30)
        {
            if (!Telefono.EsperarPagina(tipoOTitulo, segundos * 1000))
                Fallar($"No aparece la página {tipoOTitulo} (delante: {Telefono.Pagina()})");
            Telefono.EsperarQuieto();
        }

        /// <summary>Espera a que la pantalla muestre el texto.</summary>
        public void EsperarTexto(string texto, int segundos = 30) =>
            Esperar(() => Pantalla.Contains(texto, StringComparison.OrdinalIgnoreCase), $"La pantalla no muestra «{texto}»", segundos);

        /// <summary>Espera a que la pantalla deje de mostrar el texto.</summary>
        public void EsperarSinTexto(string texto, int segundos = 30) =>
            Esperar(() => !Pantalla.Contains(texto, StringComparison.OrdinalIgnoreCase), $"La pantalla sigue mostrando «{texto}»", segundos);

        /// <summary>Espera (30 s si no se dice) a que se cumpla la condición; si no, falla con el motivo y la pantalla.</summary>
        public void Esperar(Func<bool> condicion, string motivo, int segundos = 30)
        {
            var limite = DateTime.UtcNow.AddSeconds(segundos);
            while (!condicion())
            {
                if (DateTime.UtcNow > limite)
                    Fallar(motivo);
                Thread.Sleep(100);
            }
        }

        public void Tocar(string objetivo) => Hecho(CuandoEste(() => Telefono.Tocar(objetivo)));

        /// <summary>Toca un botón del diálogo abierto.</summary>
        public void Responder(string boton) => Hecho(CuandoEste(() => Telefono.Tocar(boton)));

        public void Escribir(string campo, string texto) => Hecho(CuandoEste(() => Telefono.Escribir(campo, texto)));

        public void Elegir(string campo, string valor) => Hecho(CuandoEste(() => Telefono.Elegir(campo, valor)));

        /// <summary>Como un usuario, espera (hasta 15 s) a que lo que va a tocar aparezca en la pantalla y se active.</summary>
        static string CuandoEste(Func<string> accion)
        {
            var limite = DateTime.UtcNow.AddSeconds(15);
            string error;
            while ((error = accion()) != null && (error.StartsWith("No hay nada con") || error.EndsWith("desactivado")) && DateTime.UtcNow < limite)
                Thread.Sleep(200);
            return error;
        }

        /// <summary>Acepta los términos de una instalación nueva y espera al menú.</summary>
        public void AceptarTerminos()
        {
            EsperarPagina(nameof(TerminosUsoPage));
            Tocar("Aceptar");
            EsperarMenu();
        }

        /// <summary>El menú, cuando sus entradas ya se pueden tocar (mientras hace sus comprobaciones, no).</summary>
        public void EsperarMenu()
        {
            EsperarPagina(nameof(MenuPrincipalPage));
            EsperarTexto("(toque) Pedir ambulancia");
        }

        /// <summary>Los pasos de LoginPage: tipo de usuario ("Número de paciente" o "Alias"), usuario y contraseña.</summary>
        public void IniciarSesion(string usuario, string clave, string tipo = "Número de paciente")
        {
            EsperarPagina(nameof(LoginPage));
            Tocar(tipo);
            Escribir(tipo, usuario);
            Intro();
            EsperarTexto("(campo) Contraseña");
            Escribir("Contraseña", clave);
            Intro();
        }

        /// <summary>Toca en el menú una sección que pide sesión y acepta el aviso: delante queda LoginPage.</summary>
        public void TocarSeccionSinSesion(string seccion)
        {
            EsperarMenu();
            Tocar(seccion);
            EsperarTexto("Para acceder a esta sección es necesario iniciar sesión.");
            Responder("Ok");
            EsperarPagina(nameof(LoginPage));
        }

        /// <summary>Espera a que el estado del servidor cumpla la condición.</summary>
        public void EsperarServidor(Func<Estado, bool> condicion, string que) => Esperar(() =>
        {
            lock (Servidor.Estado)
                return condicion(Servidor.Estado);
        }, que);

        /// <summary>La tecla intro del teclado: completa el campo en el que se acaba de escribir.</summary>
        public void Intro() => Hecho(Telefono.Intro());

        public void Atras() => Hecho(Telefono.Atras());

        public async ValueTask DisposeAsync()
        {
            Telefono.Dispose();
            await Servidor.DisposeAsync().ConfigureAwait(false);
            try
            {
                Directory.Delete(Telefono.CarpetaDatos, true);
                File.Delete(Servidor.Buzon.Ruta);
            }
            catch (IOException)
            {
            }
        }
    }
}
