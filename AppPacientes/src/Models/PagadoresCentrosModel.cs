/*
 * Keeps the payers list and the centres list together, and both start empty rather than null.
 */
using System.Collections.Generic;
using DataContracts;

namespace AppPacientes.Models
{
    public class PagadoresCentrosModel
    {
        public List<PagadorDto> ListaPagadores { get; set; } = new List<PagadorDto>();
        public List<CentroDto> ListaCentros { get; set; } = new List<CentroDto>();
    }
}
