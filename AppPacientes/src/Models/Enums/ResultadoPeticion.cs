namespace AppPacientes.Models.Enums
{
    /// <summary>
    /// Resultado de una petición GET al servidor. Los códigos del servidor siguen DataContracts.CodigoRespuestaApp;
    /// NoResultado indica que no llegó respuesta.
    /// </summary>
    public enum ResultadoPeticion
    {
        NoResultado = -1,
        UsuarioErroneo = 2,
        DispositivoNoRegistrado = 15
    }
}
