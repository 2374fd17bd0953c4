// Stand-in for the hospital backend's Medicacion.svc, Documentos.svc and GestorAmbulancias.svc, and for the
// outside reverse-geocoding host that the Android head asks for an address.
using System.Globalization;
using DataContracts;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servidor
{
    /// <summary>
    /// Medicación, documentos clínicos, peticiones de ambulancia y direcciones de una posición.
    /// </summary>
    static class ServiciosClinicos
    {
        /// <summary>Los estados por los que pasa una petición de ambulancia, uno cada SegundosEstadoAmbulancia.</summary>
        static readonly (int Id, string Nombre, string Descripcion)[] EstadosAmbulancia =
        {
            (1, "En trámite", "Hemos recibido su solicitud y la estamos tramitando. Le llamaremos si necesitamos más datos."),
            (2, "En camino", "La ambulancia va de camino a la dirección indicada."),
            (5, "Paciente recogido", "La ambulancia le ha recogido y se dirige al centro."),
            (3, "Cerrada", "El servicio ha terminado."),
        };

        internal static void Registrar(ServidorApp s)
        {
            s.Get("Medicacion.svc/ObtenerMedicacion", p => p.OkB(new
            {
                ListaMedicamentos = p.Estado.Datos.Medicacion.Where(m => m.PacienteId == p.PacienteAutenticado).Select(m => new
                {
                    m.RecetaId, m.NomMedicamento, m.FechaDesde, m.HoraDesde, m.FechaHasta, m.HoraHasta, m.Dosis,
                    m.PosologiaId, m.NomPosologia, m.InstruccionesPaciente, m.Duracion, m.DuracionTipo,
                }),
            }), privado: true);
            s.Get("Medicacion.svc/ActualizarRangoFechasMedicacionPaciente", p =>
            {
                var medicamento = p.Estado.Datos.Medicacion.FirstOrDefault(m => m.RecetaId == p.QInt("recetaId") && m.PacienteId == p.PacienteAutenticado);
                var inicio = p.QFecha("fechaInicio", "horaInicio");
                var fin = p.QFecha("fechaFin", "horaFin");
                if (medicamento == null || inicio == null || fin == null || fin < inicio)
                {
                    return p.ErrorB("No se han podido guardar las fechas del tratamiento.");
                }
                medicamento.FechaDesde = inicio.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                medicamento.HoraDesde = inicio.Value.ToString("HH:mm", CultureInfo.InvariantCulture);
                medicamento.FechaHasta = fin.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                medicamento.HoraHasta = fin.Value.ToString("HH:mm", CultureInfo.InvariantCulture);
                return p.OkB();
            }, privado: true);

            // Sección 1 Mi historial, 2 Mis documentos; desde fechaDesde, los más recientes primero.
            s.Get("Documentos.svc/GetListaDocumentos", p => p.OkB(new
            {
                ListaDocumentos = p.Estado.Datos.Documentos
                    .Where(d => d.PacienteId == p.PacienteAutenticado && d.Seccion == p.QInt("seccion") && d.Fecha >= (p.QFecha("fechaDesde") ?? DateTime.MinValue))
                    .OrderByDescending(d => d.Fecha)
                    .Select(d => new DocumentoDto
                    {
                        Id = d.Id,
                        CentroId = d.CentroId,
                        Nombre = d.Nombre,
                        Extension = Path.GetExtension(d.Fichero).TrimStart('.'),
                        Fecha = d.Fecha,
                        TipoDocumento = d.TipoDocumento,
                        NombreTipoDocumento = d.NombreTipoDocumento,
                        InformeInfo = new InformeInfoDto { IndiceId = d.Id, IndiceCentroId = d.CentroId, NomEspecialidad = d.NomEspecialidad, TipoInformeId = d.TipoDocumento },
                    }),
            }), privado: true);
            // El documento llega entero (JSON) en el parámetro documento; se devuelve su fichero en Datos (base64).
            s.Get("Documentos.svc/GetDocumento", p =>
            {
                var id = Estado.Parse(p.Q("documento") ?? "null")?["Id"]?.Value<int?>();
                var documento = p.Estado.Datos.Documentos.FirstOrDefault(d => d.Id == id && d.PacienteId == p.PacienteAutenticado);
                return documento == null ? p.ErrorB("Documento no encontrado.")
                    : p.OkB(new { Datos = File.ReadAllBytes(Path.Combine(p.Estado.Directorio, documento.Fichero)), Url = (string)null });
            }, privado: true);

            s.Get("GestorAmbulancias.svc/ObtenerCentros", p => p.OkB(new
            {
                ListaCentros = p.Estado.Datos.Centros.Where(c => c.TelefonoUrgencias != null).Select(c => p.Estado.CentroLegado(c, c.TelefonoUrgencias)),
            }));
            s.Get("GestorAmbulancias.svc/SolicitarAmbulancia", SolicitarAmbulancia);
            s.Get("GestorAmbulancias.svc/ObtenerEstadoPeticionAmbulancia", p =>
            {
                var ambulancia = p.Estado.Ambulancias.FirstOrDefault(a => a.PeticionId == p.QInt("peticionId") && (p.QInt("centroId") is not int c || a.CentroId == c));
                return ambulancia == null ? p.ErrorB("No se encuentra la petición de ambulancia.") : p.OkB(EstadoAmbulancia(p.Estado, ambulancia));
            });

            // Lo que el móvil pregunta a un servicio de mapas: la dirección del lugar conocido más cercano.
            s.App.MapGet("/maps/api/geocode/json", (HttpContext contexto) =>
            {
                // Unlike the Google Geocoding API it imitates, this stub reads only latlng and
                // ignores the key and every other parameter, so a missing or wrong API key never
                // gives REQUEST_DENIED.
                var partes = contexto.Request.Query["latlng"].ToString().Split(',');
                // A latlng that is not two numbers gives ZERO_RESULTS here, where Google answers
                // INVALID_REQUEST. Otherwise the stub always picks the one nearest known place,
                // however far away, where Google can return several addresses for the point.
                var lugar = partes.Length == 2 && Numero(partes[0]) is double latitud && Numero(partes[1]) is double longitud
                    ? s.Estado.Datos.Lugares.OrderBy(l => Distancia(l.Latitud, l.Longitud, latitud, longitud)).FirstOrDefault() : null;
                // Each result holds only formatted_address. Google's results also carry
                // address_components, geometry, place_id and types.
                var respuesta = new JObject
                {
                    ["results"] = lugar == null ? new JArray() : new JArray(new JObject { ["formatted_address"] = lugar.Direccion }),
                    ["status"] = lugar == null ? "ZERO_RESULTS" : "OK",
                };
                return Results.Text(respuesta.ToString(Formatting.None), "application/json; charset=utf-8");
            });
        }

        /// <summary>
        /// Registra la petición (tipo 0 emergencia vital, otro servicio) en el centro con urgencias más cercano a la
        /// posición, o en el del paciente.
        /// </summary>
        static JObject SolicitarAmbulancia(Peticion p)
        {
            var e = p.Estado;
            var telefono = p.Q("telefono");
            var direccion = p.Q("direccion");
            var latitud = Numero(p.Q("latitud"));
            var longitud = Numero(p.Q("longitud"));
            if (string.IsNullOrWhiteSpace(telefono))
            {
                return p.ErrorB("Falta un teléfono de contacto.");
            }
            if (string.IsNullOrWhiteSpace(direccion) && (latitud == null || longitud == null))
            {
                return p.ErrorB("Falta la dirección o la posición.");
            }
            var centros = e.Datos.Centros.Where(c => c.TelefonoUrgencias != null).ToList();
            var centro = latitud != null && longitud != null
                ? centros.OrderBy(c => Distancia(c.Latitud, c.Longitud, latitud.Value, longitud.Value)).First()
                : centros.FirstOrDefault(c => c.CentroBd == p.QInt("centroId")) ?? centros.First();
            var ambulancia = new Estado.Ambulancia(e.Ambulancias.Count + 1, p.QInt("tipo") ?? 1, centro.CentroId, direccion, telefono, p.QInt("pacienteId"), e.Ahora);
            e.Ambulancias.Add(ambulancia);
            Console.WriteLine($"[Ambulancia] Petición {ambulancia.PeticionId} ({(ambulancia.Tipo == 0 ? "emergencia vital" : "servicio")}) en {direccion} ({latitud}, {longitud}), teléfono {telefono}, a {centro.NomCentro}");
            return p.OkB(EstadoAmbulancia(e, ambulancia));
        }

        static object EstadoAmbulancia(Estado e, Estado.Ambulancia a)
        {
            var paso = (int)((e.Ahora - a.Creada).TotalSeconds / Math.Max(1, e.Datos.Configuracion.SegundosEstadoAmbulancia));
            var estado = EstadosAmbulancia[Math.Min(paso, EstadosAmbulancia.Length - 1)];
            return new
            {
                a.PeticionId,
                a.CentroId,
                a.Direccion,
                EstadoPeticionAmbulanciaId = estado.Id,
                NomEstadoPeticion = estado.Nombre,
                DescripcionEstadoPeticion = estado.Descripcion,
            };
        }

        static double? Numero(string texto) => double.TryParse(texto, NumberStyles.Float, CultureInfo.InvariantCulture, out var valor) ? valor : null;

        /// <summary>Distancia aproximada (en grados) entre dos posiciones cercanas.</summary>
        static double Distancia(double latitud1, double longitud1, double latitud2, double longitud2)
        {
            var x = (longitud1 - longitud2) * Math.Cos(latitud2 * Math.PI / 180);
            var y = latitud1 - latitud2;
            return x * x + y * y;
        }
    }
}
