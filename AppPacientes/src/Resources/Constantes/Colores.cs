/*
 * Color constant given as a hex string, for places that take colors as text.
 */
namespace AppPacientes.Resources.Constantes
{
    public static class Colores
    {
        public const string AzulBridania = "#0077CA";
    }
}
