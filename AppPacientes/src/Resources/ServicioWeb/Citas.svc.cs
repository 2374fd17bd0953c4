/*
 * Names the appointment web service path and the operations the app calls on it, from payers,
 * centres and specialties through free slots and booking to waiting room, cancellation and delay
 * requests. The integer value of each member depends on its position, so new members go at the
 * end.
 */
namespace AppPacientes.Resources.ServicioWeb
{
    public static class Citas
    {
        // WSDL: ICitas
        // http:\\10.10.91.14\Servicios\Citas.svc?WSDL
        public static string UriTemplate => "Citas.svc";

        public enum Metodo
        {
            ObtenerPagadores,
            ValidarAsociarPagador,
            ObtenerColectivos,
            ObtenerCentrosCita,
            ObtenerEspecialidadesCita,
            ObtenerCondicionesEspecialidad,
            ObtenerFacultativosEspecialidad,
            ObtenerCondicionInformativa,
            ObtenerFechasConHueco,
            ObtenerHuecosRangoFechas,
            ReservarHuecoCita,
            LiberarHuecosReservados,
            DarCita,
            ObtenerSalaEspera,
            ObtenerCitasPaciente,
            AnularCita,
            SolicitarRetrasoCita
        }
    }
}
