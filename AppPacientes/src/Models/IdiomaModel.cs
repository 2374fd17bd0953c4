using AppPacientes.Models.Enums;

namespace AppPacientes.Models
{
    /// <summary>
    /// Clase de modelo que contiene el idioma, su código y su nombre
    /// </summary>
    public class IdiomaModel
    {
        /// <summary>
        /// Id del idioma
        /// </summary>
        public int IdiomaId { get; set; }
        
        /// <summary>
        /// Código de idioma/país
        /// </summary>
        public CodigosIdioma Codigo { get; }

        /// <summary>
        /// Nombre del idioma asociado al código
        /// </summary>
        public string Nombre { get; set; } = string.Empty;

        /// <summary>
        /// This is the only constructor, so Json.NET deserializes through it and matches parameters
        /// to properties by name. Codigo can only be set here. A null nombre replaces the empty
        /// default.
        /// </summary>
        public IdiomaModel(int idiomaId, CodigosIdioma codigo, string nombre)
        {
            IdiomaId = idiomaId;
            Codigo = codigo;
            Nombre = nombre;
        }
    }
}
