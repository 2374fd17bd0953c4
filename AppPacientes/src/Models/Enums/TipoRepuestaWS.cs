namespace AppPacientes.Models.Enums
{
    /// <summary>
    /// Respuesta del servidor al procesar un enlace (códigos de DataContracts.CodigoRespuestaApp).
    /// </summary>
    public enum TipoRepuestaWS
    {
        Aceptada = 0,
        ConfiguracionIncorrecta = 2
    }
}
