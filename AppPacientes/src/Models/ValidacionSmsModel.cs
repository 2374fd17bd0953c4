/*
 * Holds the state of an SMS phone validation; PreferencesModel starts with a new instance in
 * EstadoValidacionSMS, with every field at its default.
 */
using System;

namespace AppPacientes.Models
{
    public class ValidacionSmsModel
    {
        public ValidacionSmsModel()
        {
        }

        public bool IsValidacionIniciada { get; set; }

        public string CodigoValidacion { get; set; }

        public string CodigoDispositivo { get; set; }

        public string Telefono { get; set; }

        public DateTime? HoraInicioValidacion { get; set; }
    }
}
