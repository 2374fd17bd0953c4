/*
 * Holds one prescribed medication as received in JSON, and turns its split date and time strings
 * into DateTime values and its duration fields into a localized label. Each JSON key is taken from
 * the property's own name through nameof, so renaming a property also renames its key and breaks
 * reading data that used the old key.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace AppPacientes.Models
{
    public class MedicacionModel
    {
        public MedicacionModel()
        {
        }

        [JsonProperty(PropertyName = nameof(RecetaId))]
        public int? RecetaId { get; set; }

        [JsonProperty(PropertyName = nameof(NomMedicamento))]
        public string NomMedicamento { get; set; } = string.Empty;

        [JsonProperty(PropertyName = nameof(FechaDesde))]
        public string FechaDesde { get; set; }

        [JsonProperty(PropertyName = nameof(HoraDesde))]
        public string HoraDesde { get; set; }

        [JsonProperty(PropertyName = nameof(FechaHasta))]
        public string FechaHasta { get; set; }

        [JsonProperty(PropertyName = nameof(HoraHasta))]
        public string HoraHasta { get; set; }

        [JsonProperty(PropertyName = nameof(Dosis))]
        public string Dosis { get; set; } = string.Empty;

        [JsonProperty(PropertyName = nameof(PosologiaId))]
        public int PosologiaId { get; set; } = -1;

        [JsonProperty(PropertyName = nameof(NomPosologia))]
        public string NomPosologia { get; set; } = string.Empty;

        [JsonProperty(PropertyName = nameof(InstruccionesPaciente))]
        public string InstruccionesPaciente { get; set; } = string.Empty;

        [JsonProperty(PropertyName = nameof(Duracion))]
        public int Duracion { get; set; } = -1;

        [JsonProperty(PropertyName = nameof(DuracionTipo))]
        public int DuracionTipo { get; set; } = -1;

        public string FechaDesdeText { get; set; }

        public string FechaHastaText { get; set; }

        /// <summary>
        /// Date representation of the Fecha + Hora
        /// </summary>
        /// <returns>A DateTime representation or the error DateTime</returns>
        public DateTime GetFechaDesde()
        {
            // Date and time are joined with a single space to match the "dd/MM/yyyy HH:mm" pattern
            // below, so "05/03/2021" and "14:30" parse to 5 March 2021 at 14:30.
            var dateString = $"{FechaDesde} {HoraDesde}";

            var res = DateTime.MinValue;
            // The return value of TryParseExact is ignored, so any failure (a null HoraDesde
            // leaves "05/03/2021 ", or a "5/3/2021" date has the wrong digit count) yields
            // DateTime.MinValue, which callers must treat as "no date".
            DateTime.TryParseExact(dateString, "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out res);

            return res;
        }

        /// <summary>
        /// Date representation of the Fecha + Hora
        /// </summary>
        /// <returns>A DateTime representation or the error DateTime</returns>
        public DateTime GetFechaHasta()
        {
            var dateString = $"{FechaHasta} {HoraHasta}";

            var res = DateTime.MinValue;
            // Works exactly like GetFechaDesde, and a failed parse likewise returns
            // DateTime.MinValue.
            DateTime.TryParseExact(dateString, "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out res);

            return res;
        }

        public string GetDuracionText()
        {
            string res;

            // The number and a trailing space are written first, so a Duracion of 2 with a Semana
            // type becomes "2 " followed by the weeks text.
            res = Duracion.ToString() + " ";

            switch (DuracionTipo)
            {
                case (int)Enums.Duracion.Dia:
                    res += Locale.AppResources.Dias;
                    break;
                case (int)Enums.Duracion.Semana:
                    res += Locale.AppResources.Semanas;
                    break;
                case (int)Enums.Duracion.Mes:
                    res += Locale.AppResources.Meses;
                    break;
                // A DuracionTipo that matches none of the three cases replaces the whole string,
                // so the number is dropped and only the undefined text is shown.
                default:
                    res = Locale.AppResources.Indefinido;
                    break;
            }

            return res;
        }
    }
}
