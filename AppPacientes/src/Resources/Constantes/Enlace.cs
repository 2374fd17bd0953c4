namespace AppPacientes.Resources.Constantes
{
    public static class Enlace
    {
        /// <summary>
        /// URL del aviso legal
        /// </summary>
        public const string AvisoLegal = "http://www.clinica.example/es/pagina/aviso-legal/";

        /// <summary>
        /// StoreAndroid and StoreIOS are the store links for this app's package.
        /// </summary>
        public const string PoliticaPrivacidad = "http://www.clinica.example/es/pagina/politica-privacidad-pacientes/";

        /// <summary>
        /// URL del paquete de aplicación en el market de Play Store de Google (Android)
        /// </summary>
        public const string StoreAndroid = "https://play.google.com/store/apps/details?id=com.example.pacientes";

        /// <summary>
        /// URL del paquete de aplicación en el market de iTunes de Apple (iOS)
        /// </summary>
        public const string StoreIOS = "https://itunes.apple.com/es/app/pacientes/id000000000?mt=8";

        /// <summary>
        /// Tag para enlaces (peticion de cita) que llegan desde un recurso externo
        /// </summary>
        public const string UtmSourceTag = "utm_source";
    }
}
