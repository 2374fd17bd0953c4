using AppPacientes.Views;
using Xunit;

namespace AppPacientes.Tests
{
    [Collection(AppEnTelefono.Coleccion)]
    public class ArranqueTests
    {
        [Fact]
        public async Task Una_instalacion_nueva_llega_a_los_terminos_de_uso()
        {
            await using var app = await AppEnTelefono.AbrirAsync();

            app.EsperarPagina(nameof(TerminosUsoPage));
        }
    }
}
