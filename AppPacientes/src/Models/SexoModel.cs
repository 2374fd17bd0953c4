/*
 * Maps a sex id to a localized name: 1 (the default) gives the male text, and any other id gives
 * the female text.
 */
using AppPacientes.Locale;

namespace AppPacientes.Models
{
    public class SexoModel
    {
        public SexoModel()
        {
        }

        public int SexoId { get; set; } = 1;

        public string Nombre
        {
            get
            {
                return (this.SexoId == 1) ? AppResources.Masculino : AppResources.Femenino;
            }
        }
    }
}
