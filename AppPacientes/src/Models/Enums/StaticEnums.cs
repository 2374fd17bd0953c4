/*
 * Shared fixed lookups: two identification-type labels, and two sex entries with ids 1 and 2.
 */
namespace AppPacientes.Models.Enums;

public static class StaticEnums
{
    public static readonly string[] TipoIdentificacionString = { "NHC", "NIF/NIE" };
    public static readonly SexoModel[] ListaSexo = { new () { SexoId = 1 }, new () { SexoId = 2 } };
}
