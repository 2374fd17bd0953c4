/*
 * Duration choices without [Flags]; Mes (0b011) equals Dia | Semana in bits.
 */
namespace AppPacientes.Models.Enums
{
    public enum Duracion
    {
        Dia = 0b001,
        Semana = 0b010,
        Mes = 0b011,
        Indefinido = 0b100
    }
}
