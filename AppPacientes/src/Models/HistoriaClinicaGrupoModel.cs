using System.Collections.ObjectModel;
using DataContracts;

namespace AppPacientes.Models
{
    /// <summary>
    /// Modelo ObservableCollection para presentar conjuntos de objetos DocumentoDto en un Listview
    /// </summary>
    public class HistoriaClinicaGrupoModel : ObservableCollection<DocumentoDto>
    {
        /// <summary>
        /// Constructor del modelo a partir del grupo
        /// </summary>
        public HistoriaClinicaGrupoModel(string titulo)
        {
            // The group is the collection itself, so DocumentoDto items are added to it directly.
            // Titulo and Imagen raise no change notification, so set them before binding.
            Titulo = titulo;
        }

        /// <summary>
        /// Nombre del grupo
        /// </summary>
        public string Titulo { get; private set; }

        /// <summary>
        /// Imagen que representa a todos los documentos del grupo
        /// </summary>
        public string Imagen { get; set; } = string.Empty;
    }
}
