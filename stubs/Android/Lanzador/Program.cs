// Stand-in for the phone in the hand: starts the server stand-in in this process when APPPACIENTES_SERVIDOR is
// not set, turns the phone on with the app installed (its data in APPPACIENTES_DATOS, or a folder in the temp
// folder), opens the app, prints the screen whenever it settles on something new, and takes typed commands.
using System.Text.RegularExpressions;
using Lanzador;
using Servidor;

const string Ayuda = """
Órdenes (un número o un texto nombra lo que hay en pantalla; los textos con espacios, entre comillas):
  <n> | tocar <n|texto>            tocar un botón, elemento, interruptor... o un botón del diálogo abierto
  escribir <n|texto> <texto>       escribir en un campo (el texto, hasta el final de la línea)
  elegir <n|texto> <valor>         elegir en una lista, una fecha (dd/MM/aaaa) o una hora (HH:mm)
  intro                            tecla intro del teclado (completa el campo en el que se escribió)
  atras                            botón atrás del teléfono (cierra diálogos y teclado primero)
  pantalla                         volver a mostrar la pantalla
  abrir                            tocar el icono de la app
  matar                            terminar el proceso de la app
  push clave=valor ...             mensaje de datos de Firebase (p. ej. push tipo_notificacion=General title=Aviso body="Su cita")
  bandeja | notificacion <n>       ver la bandeja de notificaciones | tocar una notificación
  enlace <url>                     abrir un enlace con la app (App Link)
  permisos si|no                   si el teléfono concede los permisos que pide la app
  ayuda | salir
""";

ServidorApp servidor = null;
if (string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("APPPACIENTES_SERVIDOR")))
{
    servidor = await ServidorApp.ArrancarAsync();
    Environment.SetEnvironmentVariable("APPPACIENTES_SERVIDOR", servidor.DireccionBase);
    Environment.SetEnvironmentVariable("APPPACIENTES_GEOCODIFICACION", Environment.GetEnvironmentVariable("APPPACIENTES_GEOCODIFICACION") ?? servidor.DireccionRaiz + "maps/api/geocode/json");
    Console.WriteLine($"Servidor sustituto en {servidor.DireccionBase} (correos y SMS que enviaría: {servidor.Buzon.Ruta})");
}
var datos = Environment.GetEnvironmentVariable("APPPACIENTES_DATOS");
using var telefono = new Telefono(string.IsNullOrWhiteSpace(datos) ? Path.Combine(Path.GetTempPath(), "AppPacientes") : datos);
Console.WriteLine($"Datos de la app en {telefono.CarpetaDatos} (bórrela para empezar como recién instalada). Escriba 'ayuda' para ver las órdenes.");
telefono.Aviso += texto => Console.WriteLine("* " + texto);

var mostrada = "";
string ultimoError = null;
var cerrojo = new object();
void Mostrar(bool siempre)
{
    lock (cerrojo)
    {
        var pantalla = telefono.Pantalla();
        if (!siempre && pantalla == mostrada)
            return;
        mostrada = pantalla;
        Console.WriteLine("---------------------------------------- pantalla");
        Console.Write(pantalla);
        Console.WriteLine("----------------------------------------");
    }
}

telefono.Abrir();
_ = Task.Run(async () =>
{
    while (true)
    {
        await Task.Delay(300);
        try
        {
            // With a 0 ms maximum this returns false at once while the main thread is busy, so the
            // poll does not wait and simply retries 300 ms later.
            if (telefono.EsperarQuieto(400, 0) && telefono.ProcesoVivo)
                Mostrar(false);
        }
        catch (Exception ex) when (ex.Message != ultimoError)
        {
            Console.WriteLine("! " + (ultimoError = ex.Message));
        }
        catch
        {
        }
    }
});

string linea;
while ((linea = Console.ReadLine()) != null)
{
    var partes = Regex.Matches(linea, "(?:[^\\s\"]+|\"[^\"]*\")+").Select(m => m.Value.Replace("\"", "")).ToList();
    if (partes.Count == 0)
        continue;
    string Resto(int desde) => string.Join(" ", partes.Skip(desde));
    string error = null;
    try
    {
        switch (partes[0].ToLowerInvariant())
        {
            case var n when int.TryParse(n, out _): error = telefono.Tocar(n); break;
            case "tocar": error = telefono.Tocar(Resto(1)); break;
            case "escribir" when partes.Count >= 2: error = telefono.Escribir(partes[1], Resto(2)); break;
            case "elegir" when partes.Count >= 3: error = telefono.Elegir(partes[1], Resto(2)); break;
            case "intro": error = telefono.Intro(); break;
            case "atras": error = telefono.Atras(); break;
            case "pantalla": telefono.EsperarQuieto(); Mostrar(true); break;
            case "abrir": telefono.Abrir(); break;
            case "matar": telefono.Matar(); break;
            case "push": telefono.Push(partes.Skip(1).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "")); break;
            case "bandeja":
                lock (telefono.Bandeja)
                    for (var i = 0; i < telefono.Bandeja.Count; i++)
                        Console.WriteLine($"[{i + 1}] {telefono.Bandeja[i].Titulo} - {telefono.Bandeja[i].Texto}");
                break;
            case "notificacion" when partes.Count == 2 && int.TryParse(partes[1], out var numero): error = telefono.TocarNotificacion(numero); break;
            case "enlace" when partes.Count == 2: telefono.Enlace(partes[1]); break;
            case "permisos" when partes.Count == 2: telefono.ConcederPermisos = partes[1] == "si"; break;
            case "salir": return;
            default: Console.Write(Ayuda); break;
        }
    }
    catch (Exception ex)
    {
        error = ex.Message;
    }
    if (error != null)
        Console.WriteLine("! " + error);
}
if (servidor != null)
    await servidor.DisposeAsync();
