using System.Threading.Tasks;
using AppPacientes.Models.Enums;

namespace AppPacientes.Helpers
{
    /// <summary>
    /// Punto de acceso único a los servicios de la app (navegación, mensajería, servicios web,
    /// notificaciones push, calendario y animaciones) y al modo de publicación de la compilación.
    /// </summary>
    public class AppManager
    {
        static AppManager _instance;

        /// <summary>
        /// Instancia única, creada la primera vez que se pide.
        /// </summary>
        public static AppManager Instance => _instance ?? (_instance = new AppManager());

        /// <summary>
        /// Entorno contra el que trabaja la app: desarrollo en las compilaciones DEBUG y producción
        /// en las demás. Se lee en cada uso, así que un cambio vale desde la siguiente petición.
        /// </summary>
#if DEBUG
        public static ModoPublicacion ModoPublicacion { get; set; } = ModoPublicacion.Desarrollo;
#else
        public static ModoPublicacion ModoPublicacion { get; set; } = ModoPublicacion.Produccion;
#endif

        /// <summary>
        /// Modos de desarrollo (Desarrollo y los anteriores a él): página de pruebas, alertas de
        /// errores y ayudas para rellenar formularios.
        /// </summary>
        public static bool IsDesarrollo => ModoPublicacion <= ModoPublicacion.Desarrollo;

        /// <summary>
        /// Cualquier modo que no sea producción: trazas de depuración y datos de ayuda en pantalla.
        /// </summary>
        public static bool ModoDebug => ModoPublicacion != ModoPublicacion.Produccion;

        /// <summary>
        /// La app está en primer plano.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// La app está arrancando; el menú principal lo desactiva al terminar su carga.
        /// </summary>
        public bool AppStart { get; set; }

        /// <summary>
        /// El menú principal ha terminado la carga inicial.
        /// </summary>
        public bool IsInitialized { get; set; }

        public Navigator Navigator { get; } = new Navigator();
        public MessagingService MessagingService { get; } = new MessagingService();
        public ServiceManager ServiceManager { get; } = new ServiceManager();
        public PushNotificationService PushNotificationService { get; } = new PushNotificationService();
        public CalendarManager Calendar { get; } = new CalendarManager();
        public Animator Animator { get; } = new Animator();

        AppManager()
        {
        }

        /// <summary>
        /// Prepara los servicios al arrancar la app, antes de mostrar ninguna página.
        /// </summary>
        public void Initialize()
        {
            MessagingService.Initialize();
            ServiceManager.Initialize();
            PushNotificationService.Initialize();
        }

        /// <summary>
        /// Carga la configuración guardada en el dispositivo: preferencias y usuarios, idioma,
        /// sala de espera e información del dispositivo. Las preferencias van primero, porque
        /// el resto las lee.
        /// </summary>
        public static async Task InitConfig()
        {
            await PreferencesManager.Initialize().ConfigureAwait(true);
            Helper.GetCurrentCulture(true);
            SalaEsperaManager.Initialize();
            PreferencesManager.RecogerInformacionDispositivo();
        }
    }
}
