using System;
using System.Globalization;
using DataContracts;
using Newtonsoft.Json;

namespace AppPacientes.Models.legacy
{
    public class CitaHuecoModel
    {
        [JsonProperty(nameof(Duracion))]
        public int Duracion { get; set; }

        [JsonProperty(nameof(HuecoId))]
        public int HuecoId { get; set; }

        [JsonProperty(nameof(PrestacionId))]
        public int PrestacionId { get; set; }

        [JsonProperty(nameof(RecursoId))]
        public int RecursoId { get; set; }

        /// <summary>
        /// La hora en que se solicita la cita
        /// </summary>
        [JsonProperty(nameof(Hora))]
        public string Hora { get; set; } = string.Empty;

        /// <summary>
        /// Día seleccionado por el usuario para pedir cita
        /// </summary>
        [JsonProperty(nameof(Fecha))]
        public DateTime Fecha { get; set; }

        public FacultativoModel Facultativo { get; set; }

        /// <summary>
        /// Almacena la fecha y hora de inicio de la consulta
        /// </summary>
        public DateTime FechaCompleta { get; set; }

        /// <summary>
        /// The date comes from Fecha and the time from Hora. For example, Hora "09:15" gives that
        /// day at 09:15:00. Convert.ToDateTime throws FormatException for the default empty Hora.
        /// </summary>
        public void SetFechaCompleta()
        {
            // Solo necesitamos las horas: 
            // - La hora de inicio de la cita la sacamos del hueco que corresponde con la hora
            // - La fecha de inicio de la cita la sacamos del Fecha, el día sobre el que han hecho el click, este día se obtiene del hueco
            var horaStringConvertido = Convert.ToDateTime(Hora, CultureInfo.InvariantCulture);

            FechaCompleta = new DateTime(Fecha.Year, Fecha.Month, Fecha.Day, horaStringConvertido.Hour, horaStringConvertido.Minute, horaStringConvertido.Second);
        }

        public HuecoCitaDto LegacyToDto()
        {
            TimeSpan hora;
            // When the parse fails, hora stays TimeSpan.Zero and the slot is sent with that time.
            TimeSpan.TryParse(Hora, out hora);

            // Only RecursoId is copied into Recurso. Facultativo and FechaCompleta are not carried
            // over.
            return new HuecoCitaDto
            {
                Duracion = Duracion,
                Hora = hora,
                HuecoId = HuecoId,
                PrestacionId = PrestacionId,
                RecursoId = RecursoId,
                Fecha = Fecha,
                Recurso = new RecursoDto
                {
                    RecursoId = RecursoId
                }
            };
        }
    }
}
