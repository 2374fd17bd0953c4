/*
 * Drives the app through AppEnTelefono along the two registration paths: a new patient filling the
 * whole form, and an existing patient asking for online access with an NHC. Each test starts from
 * a menu section that needs a session and goes through the login page to LoginAltaUsuarioPage. It
 * then acts on the screen and checks what the screen shows, as well as the server's patient list
 * and mailbox. The fill helper leaves a complete, valid form, so the validation test can blank one
 * field at a time against it. As members of a shared xUnit collection, these tests never run in
 * parallel with the other classes in it.
 */
using AppPacientes.Views;
using Xunit;

namespace AppPacientes.Tests
{
    /// <summary>Alta de un paciente nuevo y acceso online de un paciente que ya lo es (J11, J12).</summary>
    [Collection(AppEnTelefono.Coleccion)]
    public class AltaTests
    {
        /// <summary>
        /// The generic warning expected every time a send is refused for a missing or wrong field.
        /// </summary>
        const string CamposIncorrectos = "Hay campos incorrectos";

        /// <summary>Desde el menú, una sección que pide sesión lleva al inicio de sesión; de ahí, al formulario de alta.</summary>
        static async Task<AppEnTelefono> AbrirAltaAsync(string boton)
        {
            var app = await AppEnTelefono.AbrirAsync();
            app.AceptarTerminos();
            app.TocarSeccionSinSesion("Mi medicación");
            app.Tocar(boton);
            // Waiting for a centre name to appear means the centre picker has its options before a
            // caller chooses from it.
            app.EsperarPagina(nameof(LoginAltaUsuarioPage));
            app.EsperarTexto("Hospital Central");
            return app;
        }

        static void RellenarPacienteNuevo(AppEnTelefono app)
        {
            app.Elegir("Centro", "Hospital Central");
            // Choosing the centre sets the company to Privado, the first of the options asserted
            // after filling.
            app.EsperarTexto("Compañía: Privado");
            app.Escribir("Introduzca aquí su NIF", "87654321X");
            app.Escribir("Nombre", "Pedro");
            app.Escribir("Primer apellido", "López");
            app.Elegir("Sexo", "Masculino");
            // Day 3, month 4 and year 1980 are stored by the server as a date of birth of 3 April
            // 1980, which the first test checks.
            app.Escribir("Día", "3");
            app.Escribir("Mes", "4");
            app.Escribir("Año", "1980");
            app.Escribir("Correo electrónico", "pedro@correo.example");
            app.Escribir("Teléfono móvil", "611222333");
        }

        [Fact]
        public async Task Un_paciente_nuevo_se_da_de_alta_y_entra_con_sus_credenciales()
        {
            await using var app = await AbrirAltaAsync("No soy paciente: darme de alta");
            RellenarPacienteNuevo(app);
            // The screen shows a picker's options in braces, separated by bars, so this asserts
            // the full company list for the chosen centre.
            Assert.Contains("{Privado | Aseguradora Salud Plus | Mutua General}", app.Pantalla);

            app.Tocar("Enviar");

            app.EsperarTexto("Alta realizada");
            // Single fails if no patient, or more than one, has this document, so the send must
            // have created exactly one.
            var paciente = app.Servidor.Estado.Datos.Pacientes.Single(p => p.Documento == "87654321X");
            // The names typed in mixed case come back upper-cased: "Pedro" becomes "PEDRO" and
            // "López" becomes "LÓPEZ".
            Assert.Equal(("PEDRO", "LÓPEZ", new DateTime(1980, 4, 3)), (paciente.Nombre, paciente.Apellido1, paciente.FechaNacimiento));
            // The password the server generated must be the code in the last message sent to the
            // address typed in the form.
            Assert.Equal(paciente.Password, app.Servidor.Buzon.Ultimo("pedro@correo.example").Codigo);
            app.Responder("Continuar");
            app.EsperarPagina(nameof(LoginPage));
            // The login page is switched to log in by patient number before the number field is
            // written.
            app.Tocar("Número de paciente");
            app.Escribir("Número de paciente", paciente.PacienteId.ToString());
            app.Intro();
            app.Escribir("Contraseña", paciente.Password);
            app.Intro();
            // A successful login shows the patient's full name in upper case as a tappable header.
            app.EsperarTexto("(toque) PEDRO LÓPEZ");
        }

        /// <summary>Sin un campo obligatorio, o con una fecha imposible, sale el aviso y no se envía nada; con todo, sí.</summary>
        [Fact]
        public async Task Un_campo_obligatorio_vacio_muestra_el_aviso_y_no_envia_nada()
        {
            await using var app = await AbrirAltaAsync("No soy paciente: darme de alta");
            // This is the baseline count: every refused send below must leave it unchanged, and
            // only the final send may add one.
            var pacientes = app.Servidor.Estado.Datos.Pacientes.Count;
            RellenarPacienteNuevo(app);

            // Con un prefijo que no es el 34, el móvil vacío tampoco se envía.
            app.Elegir("Seleccione el país", "FRANCIA +33");
            // The mobile number is blanked after the prefix change so that only this combination
            // is rejected, then it is refilled.
            app.Escribir("Teléfono móvil", "");
            app.Tocar("Enviar");
            app.EsperarTexto(CamposIncorrectos);
            Assert.Equal(pacientes, app.Servidor.Estado.Datos.Pacientes.Count);
            app.Escribir("Teléfono móvil", "611222333");

            // Each required field is blanked in turn, the send is refused, and the field is
            // restored, so every iteration starts from a complete form.
            foreach (var (campo, valor) in new[] { ("Nombre", "Pedro"), ("Primer apellido", "López"), ("Año", "1980"), ("Teléfono móvil", "611222333") })
            {
                app.Escribir(campo, "");
                app.Tocar("Enviar");
                app.EsperarTexto(CamposIncorrectos);
                Assert.Equal(pacientes, app.Servidor.Estado.Datos.Pacientes.Count);
                app.Escribir(campo, valor);
            }
            // Day 31 of month 2 does not exist, so the date-specific message appears instead of
            // the generic one.
            app.Escribir("Día", "31");
            app.Escribir("Mes", "2");
            app.Tocar("Enviar");
            app.EsperarTexto("La fecha de nacimiento no es válida");
            Assert.Equal(pacientes, app.Servidor.Estado.Datos.Pacientes.Count);

            app.Escribir("Día", "3");
            app.Escribir("Mes", "4");
            app.Tocar("Enviar");
            app.EsperarTexto("Alta realizada");
            // With the valid date back in place, the same form is accepted and adds exactly one
            // patient.
            Assert.Equal(pacientes + 1, app.Servidor.Estado.Datos.Pacientes.Count);
        }

        [Fact]
        public async Task Un_paciente_sin_acceso_online_lo_pide_con_su_numero()
        {
            await using var app = await AbrirAltaAsync("Soy paciente pero no tengo acceso online");
            app.Elegir("Centro", "Hospital Central");
            app.Escribir("Teléfono móvil", "600555666");
            app.Tocar("Enviar");
            // Without an NHC the request is refused even with a centre and a mobile number.
            app.EsperarTexto(CamposIncorrectos);

            app.Escribir("Introduzca aquí su NHC", "1003");
            app.Tocar("Enviar");

            // The patient number reported is the NHC that was typed, and the server now holds a
            // password for it.
            app.EsperarTexto("Alta realizada. Su número de paciente es 1003");
            Assert.NotNull(app.Servidor.Estado.Datos.Pacientes.Single(p => p.PacienteId == 1003).Password);
            app.Responder("Continuar");
            app.EsperarPagina(nameof(LoginPage));
        }

        /// <summary>
        /// Each row taps one of the warning's buttons and names the page that the button must open.
        /// </summary>
        [Theory]
        [InlineData("Ya tengo contraseña", nameof(LoginPage))]
        [InlineData("No he recibido la contraseña", nameof(ContactoPage))]
        public async Task Un_paciente_ya_registrado_ve_el_aviso_y_cada_boton_abre_su_pagina(string boton, string pagina)
        {
            await using var app = await AbrirAltaAsync("Soy paciente pero no tengo acceso online");
            app.Elegir("Centro", "Hospital Central");
            // NHC 1001 already has online access, so sending shows the already-registered warning
            // instead of registering again.
            app.Escribir("Introduzca aquí su NHC", "1001");
            app.Escribir("Teléfono móvil", "600111222");

            app.Tocar("Enviar");

            app.EsperarTexto("Ya está registrado con el número de paciente");
            // A link, not a code, is mailed to the registered patient's address when the warning
            // is shown.
            Assert.NotNull(app.Servidor.Buzon.Ultimo("ana.garcia@correo.example").Enlace);
            app.Tocar(boton);
            app.EsperarPagina(pagina);
        }
    }
}
