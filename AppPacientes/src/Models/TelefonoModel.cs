/*
 * Joins a prefix and a number with no separator between them; a null part adds nothing to the
 * result.
 */
namespace AppPacientes.Models
{
    public class TelefonoModel
    {
        public TelefonoModel()
        {
        }

        public string Prefijo { get; set; }
        public string Numero { get; set; }

        public string PrefijoNumero => Prefijo + Numero;
    }
}
