using System;

namespace AppPacientes.Models.Enums
{
    /// <summary>
    /// <para>Códigos de respuesta para enviar al cliente. Esta es la consolidación de todos los enum que se creaban en cada método.</para>
    /// <para>Los usados previamente en las versiones anteriores a la v3 se conservan para mantener la compatibilidad</para>
    /// <para>añadiendo nuevos códigos a continuación de los insertados los últimos releases.</para>
    /// <para>En cambio para los enteros devueltos en los servicios rest, siempre se añaden al final.</para>
    /// </summary>
    [Obsolete("Se debe seguir utilizando para los métodos antiguos. Los nuevos errores se pasan a " +
        "DatContract.CodigoRespuestaApp")]
    public enum CodigoRespuestaWS
    {
        // Los códigos usados en las versiones de compilaciones anteriores a la v3 se conservan.
        // Solo se pueden añadir nuevos al final
        ErrorGeneralRedirige = -2, // Indica que ya se ha redirigido al cliente la información del error a otra pantalla.
        /// <summary>
        /// The existing values are fixed. New codes may only be appended after the last member,
        /// because the numeric values are exchanged with the server.
        /// </summary>
        ErrorGeneral = -1, // Indica que se ha producido un error de excepción (el anterior IDError = 1)
        Ok = 0, // Se ha ejecutado todo correctamente, sin excepción ni error lógico.
        ErrorServidor = 1, // Se ha producido una excepción en el servidor.
        ErrorAutenticacion = 2, // Ha habido un error en la autenticación con el servidor (cabecera esperada en el mensaje)
        PacienteNoEncontrado = 3, // El paciente no se ha encontrado en el sistema.
        ParametrosIncorrectos = 4, // El valor de alguno de los datos del mensaje es incorrecto
        /// <summary>
        /// Del método CitasPedirPasoSegundo
        /// </summary>
        HuecoNoDisponible,
        /// <summary>
        /// Del método CambiarEstadoEmailCitaPaciente
        /// </summary>
        ErrorCambioEstadoAvisoEmailCitas,
        /// <summary>
        /// Del método PedirLlamada
        /// </summary>
        ErrorLlamarPaciente,
        /// <summary>
        /// Del método CancelarCita
        /// </summary>
        CitaNoEncontrada,
        /// <summary>
        /// Del método NuevaReserva, no se permite reservar otra prueba del mismo tipo ese mismo día.
        /// </summary>
        ErrorPacienteConCitaPrestacionEseDia,
        /// <summary>
        /// Del método NuevaReserva, no se permite reservar una cita con los datos pasados porque es incompatible con alguna condición ya existente.
        /// </summary>
        ErrorCitaCondicionesIncompatibles,
        /// <summary>
        /// Del método EnviarMensajeSalaEspera
        /// </summary>
        MensajeNoEnviado,
        /// <summary>
        /// Se ha alcanzado el número máximo de citas activas por paciente.
        /// </summary>
        ErrorLimiteMaximoCitas,
        /// <summary>
        /// Este método ha sido llamado demasiadas veces, indicaría una deuda técnica que hay que localizar y resolver.
        /// El método actualmente configurado hasta el momento se encarga de la secuenciación de llamadas.
        /// </summary>
        ErrorDemasiadasLlamadas,
        /// <summary>
        /// Mensaje de respuesta del método EnviarmensajeSalaEspera. No se puede enviar el mensaje a los dispositivos de los pacientes.
        /// </summary>
        ErrorDestinatarioIncorrecto,
        /// <summary>
        /// Intentó borrar un dispositivo no existente
        /// </summary>
        ErrorDispositivoInvalido,
        /// <summary>
        /// These members have no explicit values, so each one takes the previous value plus one.
        /// Inserting or reordering members would change every code after it.
        /// </summary>
        ErrorTelefonoNoEncontrado,
        ErrorPeticionAmbulancia,
        ElPrimerHuecoLibreEsElDiaX, // Resultado del método CitasReservarHuecosDisponibles
        NuevaVersion,
        ErrorSistemaOperativoNoEncontrado,
        ErrorColectivo, // No se encuentra el paciente en un colectivo con precio especial
        NoHayHuecosLibres, // No hay huecos libre entre las fechas seleccionadas
        ErrorConsultaNoCubierta,
        ErrorTipoDocumento,
        ErrorDemasiadosResultados,
        ErrorPacienteFusionado,
        ErrorCita,
        ErrorCitaMismaHoraDia,
        ErrorCitaIncompatible,
    }
}
