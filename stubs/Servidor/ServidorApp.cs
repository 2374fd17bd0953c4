// Stand-in for the hospital's backend, which can't be had here: the web services under /Servicios/ that the
// app calls (POST <Servicio>.svc/<Metodo> with a PeticionAppDto, GET <Servicio>.svc/<Metodo>?...), plus the
// reverse geocoding the Android head asks for, on 127.0.0.1, answered from an in-memory state seeded from
// datos.json.
using DataContracts;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// CryptoTools.cs, compiled here from the app, names this namespace.
namespace AppPacientes.Debug { }

namespace Servidor
{
    /// <summary>
    /// El servidor sustituto. Se arranca dentro del proceso (ArrancarAsync, para el lanzador y las pruebas) o
    /// solo (Main: dotnet run --project stubs/Servidor -- --urls http://127.0.0.1:5080).
    /// </summary>
    public sealed class ServidorApp : IAsyncDisposable
    {
        readonly Dictionary<string, Func<Peticion, RespuestaAppDto>> _metodosPost = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, (Func<Peticion, JObject> Metodo, bool Privado)> _metodosGet = new(StringComparer.OrdinalIgnoreCase);

        internal WebApplication App { get; }
        public Estado Estado { get; }
        public Buzon Buzon => Estado.Buzon;
        /// <summary>La dirección base que la app debe usar (APPPACIENTES_SERVIDOR), acabada en "/Servicios/".</summary>
        public string DireccionBase { get; private set; }
        /// <summary>La raíz del servidor, acabada en "/" (la geocodificación inversa cuelga de ella).</summary>
        public string DireccionRaiz { get; private set; }

        ServidorApp(WebApplication app, Estado estado)
        {
            App = app;
            Estado = estado;
        }

        /// <summary>
        /// Arranca el servidor con los datos dados (por defecto, datos.json junto al ensamblado) en un puerto
        /// libre de 127.0.0.1. El buzón se anota en buzonPath (por defecto, un fichero en el temporal), que se vacía al
        /// arrancar. El reloj permite a las pruebas mover el tiempo (reservas, ambulancias).
        /// </summary>
        public static async Task<ServidorApp> ArrancarAsync(string datosPath = null, string urls = "http://127.0.0.1:0", string buzonPath = null, TimeProvider reloj = null)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(urls);
            var estado = Estado.Cargar(datosPath ?? Path.Combine(AppContext.BaseDirectory, "datos.json"), reloj ?? TimeProvider.System);
            var servidor = new ServidorApp(builder.Build(), estado);
            servidor.Mapear();
            await servidor.App.StartAsync().ConfigureAwait(false);
            var raiz = new Uri(servidor.App.Urls.First());
            servidor.DireccionRaiz = $"http://127.0.0.1:{raiz.Port}/";
            servidor.DireccionBase = servidor.DireccionRaiz + "Servicios/";
            estado.Buzon.Ruta = buzonPath ?? Path.Combine(Path.GetTempPath(), "AppPacientes.Servidor", $"buzon-{raiz.Port}.txt");
            // Cada arranque empieza con el buzón vacío, como el estado.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(estado.Buzon.Ruta)));
            File.Delete(estado.Buzon.Ruta);
            return servidor;
        }

        public static async Task Main(string[] args)
        {
            string Opcion(string nombre)
            {
                var i = Array.IndexOf(args, nombre);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
            }

            await using var servidor = await ArrancarAsync(Opcion("--datos"), Opcion("--urls") ?? "http://127.0.0.1:5080", Opcion("--buzon"));
            Console.WriteLine($"Servidor de AppPacientes escuchando. APPPACIENTES_SERVIDOR={servidor.DireccionBase}");
            Console.WriteLine($"Buzón de salida (correos y SMS): {servidor.Buzon.Ruta}");
            await servidor.App.WaitForShutdownAsync();
        }

        public async ValueTask DisposeAsync()
        {
            await App.StopAsync().ConfigureAwait(false);
            await App.DisposeAsync().ConfigureAwait(false);
        }

        /// <summary>Registra un método de estilo A: "Servicio.svc/Metodo".</summary>
        internal void Post(string ruta, Func<Peticion, RespuestaAppDto> metodo) => _metodosPost[ruta] = metodo;

        /// <summary>Registra un método de estilo B; los privados exigen las credenciales del paciente.</summary>
        internal void Get(string ruta, Func<Peticion, JObject> metodo, bool privado = false) => _metodosGet[ruta] = (metodo, privado);

        void Mapear()
        {
            ServiciosConfiguracion.Registrar(this);
            ServiciosUsuario.Registrar(this);
            ServiciosCitas.Registrar(this);
            ServiciosClinicos.Registrar(this);
            App.MapPost("/Servicios/{servicio}/{metodo}", AtenderPost);
            App.MapGet("/Servicios/{servicio}/{metodo}", AtenderGet);
        }

        async Task<IResult> AtenderPost(HttpContext contexto, string servicio, string metodo)
        {
            if (!_metodosPost.TryGetValue(servicio + "/" + metodo, out var atender))
            {
                return Results.NotFound();
            }
            var cuerpo = await new StreamReader(contexto.Request.Body).ReadToEndAsync().ConfigureAwait(false);
            RespuestaAppDto respuesta;
            lock (Estado)
            {
                var peticion = new Peticion(Estado, JsonConvert.DeserializeObject<PeticionAppDto>(cuerpo, Estado.AjustesLectura), null);
                respuesta = peticion.Autenticar() ?? Ejecutar(servicio, metodo, () => atender(peticion), m => peticion.Error("Error del servidor: " + m));
            }
            return Results.Text(Estado.Json(respuesta), "application/json; charset=utf-8");
        }

        IResult AtenderGet(HttpContext contexto, string servicio, string metodo)
        {
            if (!_metodosGet.TryGetValue(servicio + "/" + metodo, out var atender))
            {
                return Results.NotFound();
            }
            JObject resultado;
            lock (Estado)
            {
                var peticion = new Peticion(Estado, null, contexto.Request.Query);
                resultado = peticion.AutenticarGet(atender.Privado) ?? Ejecutar(servicio, metodo, () => atender.Metodo(peticion), m => peticion.ErrorB("Error del servidor: " + m));
            }
            return Results.Text(new JObject { [metodo + "Result"] = resultado }.ToString(Formatting.None), "application/json; charset=utf-8");
        }

        static T Ejecutar<T>(string servicio, string metodo, Func<T> atender, Func<string, T> error)
        {
            try
            {
                return atender();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[Servidor] {servicio}/{metodo}: {ex}");
                return error(ex.Message);
            }
        }
    }
}
