// Stand-in for the phone outside the app: it starts the app's process as Android does (a load context of its
// own per process, so a restart or a fresh install really starts from nothing but the app-data folder), keeps
// the notification tray, shows what happens outside the app, and passes touches and typed commands to the
// screen. The interactive launcher and the tests drive the app through it.
using System.Reflection;
using System.Runtime.Loader;

namespace Lanzador
{
    public sealed class Telefono : IDisposable
    {
        /// <summary>Ensamblado de la app instalada (el que lleva su Resource y su manifiesto al lado).</summary>
        public const string EnsambladoApp = "AppPacientes.Droid";

        readonly string _carpetaApp;
        readonly object _bloqueo = new();
        Type _sistema;

        /// <summary>Una notificación en la bandeja: al tocarla se abre la app con sus extras.</summary>
        public record Notificacion(string Titulo, string Texto, IDictionary<string, string> Extras);

        public Telefono(string carpetaDatos, string carpetaApp = null)
        {
            CarpetaDatos = Directory.CreateDirectory(carpetaDatos).FullName;
            _carpetaApp = carpetaApp ?? AppContext.BaseDirectory;
        }

        /// <summary>La carpeta de datos de la app (borrarla es desinstalarla).</summary>
        public string CarpetaDatos { get; }

        /// <summary>Lo que el teléfono ha mostrado fuera de la app (toast, navegador, marcador, calendario...).</summary>
        public List<string> Avisos { get; } = new();

        public event Action<string> Aviso;

        public List<Notificacion> Bandeja { get; } = new();

        bool _concederPermisos = true;

        /// <summary>Si el teléfono concede los permisos que pide la app.</summary>
        public bool ConcederPermisos
        {
            get => _concederPermisos;
            set
            {
                _concederPermisos = value;
                _sistema?.GetProperty("ConcederPermisos").SetValue(null, value);
            }
        }

        public bool ProcesoVivo => _sistema != null;

        void Avisar(string texto)
        {
            lock (Avisos)
                Avisos.Add(texto);
            Aviso?.Invoke(texto);
        }

        class ContextoProceso(string carpeta) : AssemblyLoadContext("proceso de la app")
        {
            protected override Assembly Load(AssemblyName nombre)
            {
                var ruta = Path.Combine(carpeta, nombre.CultureName ?? "", nombre.Name + ".dll");
                return File.Exists(ruta) ? LoadFromAssemblyPath(ruta) : null;
            }
        }

        /// <summary>El proceso de la app; si no lo hay, lo arranca (Application.OnCreate).</summary>
        Type Sistema()
        {
            lock (_bloqueo)
            {
                if (_sistema != null)
                    return _sistema;
                var contexto = new ContextoProceso(_carpetaApp);
                contexto.LoadFromAssemblyPath(Path.Combine(_carpetaApp, EnsambladoApp + ".dll"));
                var sistema = contexto.LoadFromAssemblyName(new AssemblyName("Mono.Android")).GetType("Dispositivo.Sistema", true);
                sistema.GetMethod("Arrancar").Invoke(null, new object[]
                {
                    _carpetaApp, CarpetaDatos, (Func<Assembly[]>)(() => contexto.Assemblies.ToArray()), (Action<string>)Avisar,
                    (Action<string, string, IDictionary<string, string>>)((titulo, texto, extras) =>
                    {
                        lock (Bandeja)
                            Bandeja.Add(new Notificacion(titulo, texto, extras));
                        Avisar($"Notificación en la bandeja: {titulo} - {texto}");
                    }),
                    (Action)(() => _sistema = null)
                });
                sistema.GetProperty("ConcederPermisos").SetValue(null, _concederPermisos);
                return _sistema = sistema;
            }
        }

        object Llamar(string metodo, params object[] argumentos)
        {
            try
            {
                return Sistema().GetMethod(metodo).Invoke(null, argumentos);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>Toca el icono de la app.</summary>
        public void Abrir() => Llamar("AbrirApp", (IDictionary<string, string>)null);

        /// <summary>Toca la notificación n (desde 1) de la bandeja.</summary>
        public string TocarNotificacion(int numero)
        {
            Notificacion notificacion;
            lock (Bandeja)
            {
                if (numero < 1 || numero > Bandeja.Count)
                    return "No hay esa notificación en la bandeja";
                notificacion = Bandeja[numero - 1];
                Bandeja.RemoveAt(numero - 1);
            }
            Llamar("AbrirApp", notificacion.Extras);
            return null;
        }

        /// <summary>Abre un enlace con la app, como un App Link.</summary>
        public void Enlace(string url) => Llamar("AbrirEnlace", url);

        /// <summary>Firebase entrega un mensaje de datos (arranca el proceso si no está, como Android).</summary>
        public void Push(IDictionary<string, string> datos) => Llamar("EntregarMensaje", datos);

        public string TokenMensajeria() => (string)Llamar("TokenMensajeria");

        public string Pantalla() => ProcesoVivo ? (string)Llamar("Pantalla") : "(pantalla de inicio del teléfono: la app no está abierta)\n";

        /// <summary>Tipo y título de la página de delante ("Tipo|Título"), o "" si la app no está en pantalla.</summary>
        public string Pagina() => ProcesoVivo ? (string)Llamar("Pagina") : "";

        /// <summary>Toca lo que nombra el objetivo (número en la pantalla o texto). Devuelve null o el error.</summary>
        public string Tocar(string objetivo) => (string)Llamar("Tocar", objetivo, null);

        /// <summary>Escribe en el campo que nombra el objetivo (número, texto indicativo o contenido).</summary>
        public string Escribir(string objetivo, string texto) => (string)Llamar("Tocar", objetivo, texto ?? "");

        /// <summary>Elige un valor en una lista, una fecha (dd/MM/aaaa) o una hora (HH:mm).</summary>
        public string Elegir(string objetivo, string valor) => (string)Llamar("Tocar", objetivo, valor);

        /// <summary>La tecla intro del teclado en pantalla (completa el campo con el foco).</summary>
        public string Intro() => (string)Llamar("Intro");

        public string Atras() => ProcesoVivo ? (string)Llamar("Atras") : "La app no está abierta";

        /// <summary>Mata el proceso de la app (como al quitarla de recientes y forzar su detención).</summary>
        public void Matar()
        {
            if (ProcesoVivo)
                Llamar("Matar");
            _sistema = null;
        }

        /// <summary>Espera a que el hilo principal lleve los milisegundos dados sin trabajo (como mucho, el máximo).</summary>
        public bool EsperarQuieto(int milisegundos = 300, int maximo = 15000)
        {
            var limite = DateTime.UtcNow.AddMilliseconds(maximo);
            while (ProcesoVivo && (bool)Llamar("Ocupado", milisegundos))
            {
                if (DateTime.UtcNow >= limite)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>Espera a que delante haya una página de ese tipo o título.</summary>
        public bool EsperarPagina(string tipoOTitulo, int maximo = 30000)
        {
            var limite = DateTime.UtcNow.AddMilliseconds(maximo);
            while (DateTime.UtcNow < limite)
            {
                if (Pagina().Split('|').Contains(tipoOTitulo))
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose() => Matar();
    }
}
