/*
 * Dosage schedule codes with explicit, non-sequential integer values. None is zero, the default
 * value of an unassigned field.
 */
namespace AppPacientes.Models.Enums
{
    public enum Posologia
    {
        None = 0,
        Cena = 1,
        Comida = 4,
        Cada12Horas = 12,
        Cada6Horas = 14,
        Cada24Horas = 16,
        Cada4Horas = 25,
        Cada48Horas = 29,
        Cada8Horas = 31,
        Desayuno = 32,
        DesayunoComidaCena = 34,
        SoloSiPrecisa = 38,
        SegunNecesidad = 39,
        Cada1Horas = 41
    }
}
