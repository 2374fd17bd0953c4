// Stand-in for the hospital backend's state: patients, devices, sessions, agendas and requests, in memory.
using System.Globalization;
using System.Reflection;
using AppPacientes.Helpers;
using DataContracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Servidor
{
    /// <summary>
    /// Estado en memoria del servidor, sembrado desde datos.json. Las peticiones lo usan de una en una
    /// (ServidorApp las serializa con lock sobre esta instancia).
    /// </summary>
    public sealed class Estado
    {
        public sealed class Dispositivo
        {
            public DispositivoDto Info { get; set; }
            public string Idioma { get; set; }
            public string Token { get; set; }
            public int[] CentrosToken { get; set; }
            /// <summary>Identificador corto que viaja en la validación del teléfono.</summary>
            public string IdCorto { get; set; }
        }

        public sealed record Reserva(int RecursoId, DateTime Fecha, string DispositivoId, DateTime Caduca);

        public sealed record Ambulancia(int PeticionId, int Tipo, int CentroId, string Direccion, string Telefono, int? PacienteId, DateTime Creada);

        /// <summary>Al escribir, las fechas van en el formato de JsonParser.Serialize de la app.</summary>
        public static readonly JsonSerializerSettings Ajustes = new()
        {
            Converters = { new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff", Culture = CultureInfo.InvariantCulture } },
        };

        /// <summary>Al leer, las fechas se quedan en texto hasta convertirlas al tipo de cada campo.</summary>
        public static readonly JsonSerializerSettings AjustesLectura = new() { DateParseHandling = DateParseHandling.None };

        public static readonly JsonSerializer Serializador = JsonSerializer.Create(Ajustes);
        public static readonly JsonSerializer Lector = JsonSerializer.Create(AjustesLectura);

        public Datos Datos { get; }
        public Buzon Buzon { get; } = new Buzon();
        public TimeProvider Reloj { get; }
        public DateTime Ahora => Reloj.GetLocalNow().DateTime;
        /// <summary>Directorio de datos.json (los ficheros de los documentos son relativos a él).</summary>
        public string Directorio { get; }

        /// <summary>La clave con la que Helper.Encrypt de la app cifra las contraseñas (leída de Helper.cs al compilar).</summary>
        public string ClaveCifrado { get; } = typeof(Estado).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ClaveCifradoApp").Value;

        public Dictionary<string, Dispositivo> Dispositivos { get; } = new();
        /// <summary>ClavePrivada de cada paciente en cada dispositivo donde ha iniciado sesión.</summary>
        public Dictionary<(int PacienteId, string DispositivoId), string> Claves { get; } = new();
        /// <summary>Pacientes cuyos datos puede pedir un dispositivo porque abrió un enlace suyo.</summary>
        public HashSet<(int PacienteId, string DispositivoId)> AutorizadosPorEnlace { get; } = new();
        /// <summary>Enlaces de restauración de contraseña ya abiertos en la app, por paciente.</summary>
        public Dictionary<int, Datos.Enlace> Restauraciones { get; } = new();
        public List<Reserva> Reservas { get; } = new();
        /// <summary>Códigos de validación enviados por SMS, por identificador corto de dispositivo.</summary>
        public Dictionary<string, (string Telefono, string Codigo)> Validaciones { get; } = new();
        public HashSet<(string Telefono, string DispositivoId)> TelefonosValidados { get; } = new();
        public List<Ambulancia> Ambulancias { get; } = new();
        public List<CallMeDto> Llamadas { get; } = new();
        public List<NotificacionPushDto> Notificaciones { get; } = new();

        readonly Dictionary<(int, DateTime), int> _idsHueco = new();

        Estado(Datos datos, string directorio, TimeProvider reloj)
        {
            Datos = datos;
            Directorio = directorio;
            Reloj = reloj;
            var hoy = Ahora.Date;
            foreach (var c in datos.Citas)
            {
                c.FechaHora = c.EnMinutos is int minutos ? PrimeraHora(Ahora.AddMinutes(minutos)) : hoy.AddDays(c.Dias) + c.Hora;
            }
            foreach (var m in datos.Medicacion)
            {
                m.FechaDesde ??= m.InicioDias is int inicio ? hoy.AddDays(inicio).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) : null;
                m.FechaHasta ??= m.FinDias is int fin ? hoy.AddDays(fin).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) : null;
            }
            foreach (var d in datos.Documentos)
            {
                d.Fecha = hoy.AddDays(d.Dias);
            }
        }

        /// <summary>Una hora de hoy en punto de cuarto de hora, sin pasar de las 23:45.</summary>
        DateTime PrimeraHora(DateTime hora)
        {
            var fecha = hora.Date == Ahora.Date ? hora : Ahora.Date.AddHours(23).AddMinutes(45);
            return fecha.Date.AddMinutes(Math.Ceiling(fecha.TimeOfDay.TotalMinutes / 15) * 15);
        }

        public static Estado Cargar(string ruta, TimeProvider reloj)
        {
            var datos = JsonConvert.DeserializeObject<Datos>(File.ReadAllText(ruta), AjustesLectura);
            return new Estado(datos, Path.GetDirectoryName(Path.GetFullPath(ruta)), reloj);
        }

        public static string Json(object valor) => JsonConvert.SerializeObject(valor, Ajustes);

        public static JToken Parse(string json) => JsonConvert.DeserializeObject<JToken>(json, AjustesLectura);

        #region Pacientes, dispositivos y sesiones

        public Datos.Paciente Paciente(int? id) => Datos.Pacientes.FirstOrDefault(p => p.PacienteId == id);

        public Dispositivo ObtenerDispositivo(string id)
        {
            if (!Dispositivos.TryGetValue(id, out var dispositivo))
            {
                Dispositivos[id] = dispositivo = new Dispositivo { IdCorto = (Dispositivos.Count + 1).ToString("D6", CultureInfo.InvariantCulture) };
            }
            return dispositivo;
        }

        /// <summary>La ClavePrivada del paciente en el dispositivo; se crea la primera vez.</summary>
        public string ClavePrivada(int pacienteId, string dispositivoId)
        {
            if (!Claves.TryGetValue((pacienteId, dispositivoId), out var clave))
            {
                Claves[(pacienteId, dispositivoId)] = clave = Guid.NewGuid().ToString("N");
            }
            return clave;
        }

        public bool ClaveValida(int pacienteId, string dispositivoId, string clave) =>
            clave != null && Claves.TryGetValue((pacienteId, dispositivoId), out var valida) && valida == clave;

        public string Cifrar(string texto) => texto == null ? null : CryptoTools.Encrypt(texto, ClaveCifrado);

        /// <summary>Descifra lo que cifró Helper.Encrypt; null si no se puede.</summary>
        public string Descifrar(string cifrado)
        {
            try
            {
                return string.IsNullOrWhiteSpace(cifrado) ? null : CryptoTools.Decrypt(cifrado, ClaveCifrado);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>El PacienteDto del paciente; con dispositivo, con la ClavePrivada de ese dispositivo.</summary>
        public PacienteDto PacienteDto(Datos.Paciente p, string dispositivoId = null)
        {
            if (p == null)
            {
                return null;
            }
            return new PacienteDto
            {
                PacienteId = p.PacienteId,
                CentroId = p.CentroId,
                Alias = p.Alias,
                NombreApellidos = p.NombreApellidos,
                Email = p.Email,
                Telefono = p.Telefono,
                NomCentrosAsociados = string.Join(", ", Datos.Centros.Where(c => c.CentroBd == p.CentroId).Select(c => c.NomCentro)),
                ClavePrivada = dispositivoId == null ? null : ClavePrivada(p.PacienteId, dispositivoId),
                TokenRegistered = dispositivoId != null && Dispositivos.TryGetValue(dispositivoId, out var d) && d.Token != null,
            };
        }

        #endregion

        #region Centros, pagadores, especialidades y agendas

        public Datos.Centro Centro(int? id) => Datos.Centros.FirstOrDefault(c => c.CentroId == id);

        public CentroDto CentroDto(Datos.Centro c) => c == null ? null : new CentroDto
        {
            CentroId = c.CentroId,
            CentroPadreId = c.CentroPadreId,
            CentroConexionId = c.CentroBd,
            NomCentro = c.NomCentro,
            Direccion = c.Direccion,
            Telefono = c.Telefono,
            ExcluirWeb = c.ExcluirWeb,
        };

        /// <summary>Un centro como lo lee la app en sus listas antiguas (CentroModel: DirTodo, CentroConexionId texto).</summary>
        public JObject CentroLegado(Datos.Centro c, string telefono) => new JObject
        {
            ["CentroId"] = c.CentroId,
            ["CentroPadreId"] = c.CentroPadreId,
            ["NomCentro"] = c.NomCentro,
            ["Telefono"] = telefono,
            ["CentroConexionId"] = c.CentroBd.ToString(CultureInfo.InvariantCulture),
            ["DirTodo"] = c.Direccion,
        };

        public Datos.Pagador Pagador(int? id) => Datos.Pagadores.FirstOrDefault(p => p.PagadorId == id);

        public PagadorDto PagadorDto(Datos.Pagador p, int? colectivoId = null) => p == null ? null : new PagadorDto
        {
            PagadorId = p.PagadorId,
            NomPagador = p.NomPagador,
            Concertado = p.Concertado,
            RequiereColectivo = p.RequiereColectivo,
            PorDefecto = p.PorDefecto,
            PlanPrecioId = p.PlanPrecioId,
            Colectivo = p.Colectivos.FirstOrDefault(c => c.ColectivoId == colectivoId),
        };

        public Datos.Especialidad Especialidad(int? id) => Datos.Especialidades.FirstOrDefault(e => e.EspecialidadId == id);

        public EspecialidadDto EspecialidadDto(Datos.Especialidad e, Datos.Centro c) => e == null ? null : new EspecialidadDto
        {
            EspecialidadId = e.EspecialidadId,
            NomEspecialidad = e.NomEspecialidad,
            CentroId = c?.CentroId,
            CentroBdId = c?.CentroBd,
        };

        public Datos.Medico Medico(int? id) => Datos.Medicos.FirstOrDefault(m => m.RecursoId == id);

        public RecursoDto RecursoDto(Datos.Medico m, int? condicionId = null) => m == null ? null : new RecursoDto
        {
            RecursoId = m.RecursoId,
            NomRecurso = m.NomRecurso,
            RecursoTipoConsultaAtiendeId = condicionId is int c && m.Condiciones.Contains(c) ? c : m.Condiciones.FirstOrDefault(),
            TextoCondicion = m.TextoCondicion,
        };

        /// <summary>Los médicos que atienden en un centro una especialidad (y una condición o un médico, si se dan).</summary>
        public IEnumerable<Datos.Medico> Medicos(int? centroId, int? especialidadId, int? condicionId = null, int? recursoId = null) =>
            Datos.Medicos.Where(m => (centroId == null || m.CentroId == centroId)
                && (especialidadId == null || m.EspecialidadId == especialidadId)
                && (condicionId is null or 0 || m.Condiciones.Contains(condicionId.Value))
                && (recursoId is null or 0 || m.RecursoId == recursoId));

        /// <summary>
        /// Los huecos libres de unos médicos entre dos instantes, sacados de su agenda semanal: ni pasados, ni con
        /// cita, ni reservados por otro dispositivo.
        /// </summary>
        public IEnumerable<HuecoCitaDto> Huecos(IEnumerable<Datos.Medico> medicos, DateTime desde, DateTime hasta, string dispositivoId, int? condicionId = null)
        {
            Reservas.RemoveAll(r => r.Caduca <= Ahora);
            foreach (var m in medicos)
            {
                for (var dia = desde.Date; dia <= hasta.Date; dia = dia.AddDays(1))
                {
                    foreach (var bloque in m.Horario.Where(b => b.Dias.Contains((int)dia.DayOfWeek)))
                    {
                        for (var hora = bloque.Desde; hora + TimeSpan.FromMinutes(m.Duracion) <= bloque.Hasta; hora += TimeSpan.FromMinutes(m.Duracion))
                        {
                            var fecha = dia + hora;
                            if (fecha < desde || fecha > hasta || fecha <= Ahora || Ocupado(m.RecursoId, fecha, dispositivoId))
                            {
                                continue;
                            }
                            yield return new HuecoCitaDto
                            {
                                HuecoId = IdHueco(m.RecursoId, fecha),
                                Fecha = fecha,
                                Hora = hora,
                                Duracion = m.Duracion,
                                RecursoId = m.RecursoId,
                                PrestacionId = m.PrestacionId,
                                Recurso = RecursoDto(m, condicionId),
                            };
                        }
                    }
                }
            }
        }

        public bool Ocupado(int recursoId, DateTime fecha, string dispositivoId) =>
            Datos.Citas.Any(c => !c.Anulada && c.RecursoId == recursoId && c.FechaHora == fecha)
            || Reservas.Any(r => r.RecursoId == recursoId && r.Fecha == fecha && r.DispositivoId != dispositivoId && r.Caduca > Ahora);

        /// <summary>Si el instante es un hueco libre de la agenda del médico para ese dispositivo.</summary>
        public bool EsHuecoLibre(int recursoId, DateTime fecha, string dispositivoId) =>
            Huecos(Medicos(null, null, null, recursoId), fecha, fecha, dispositivoId).Any();

        /// <summary>La fecha y hora de un hueco tal como lo devuelve la app (Fecha con o sin la hora).</summary>
        public static DateTime FechaHueco(HuecoCitaDto h) => h.Fecha.TimeOfDay == TimeSpan.Zero ? h.Fecha.Date + h.Hora : h.Fecha;

        int IdHueco(int recursoId, DateTime fecha)
        {
            if (!_idsHueco.TryGetValue((recursoId, fecha), out var id))
            {
                _idsHueco[(recursoId, fecha)] = id = _idsHueco.Count + 1;
            }
            return id;
        }

        public CitaDto CitaDto(Datos.Cita c)
        {
            var m = Medico(c.RecursoId);
            var centro = Centro(m.CentroId);
            var especialidad = Especialidad(m.EspecialidadId);
            var esHoy = c.FechaHora.Date == Ahora.Date;
            return new CitaDto
            {
                CitaId = c.CitaId,
                CentroCitaId = centro.CentroId,
                NomCentro = centro.NomCentro,
                EspecialidadId = especialidad.EspecialidadId,
                NomEspecialidad = especialidad.NomEspecialidad,
                NomMedico = m.NomRecurso,
                NomPrestacion = m.NomPrestacion,
                FechaHora = c.FechaHora,
                FechaCita = c.FechaHora.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                HoraCita = c.FechaHora.ToString("HH:mm", CultureInfo.InvariantCulture),
                EsFechaHoy = esHoy,
                Retraso = c.Retraso,
                HayRetraso = c.Retraso > 0,
                TextoRetraso = c.Retraso > 0 ? $"Ha avisado de que llegará {c.Retraso} minutos tarde" : null,
                PermitirRetraso = esHoy && c.Retraso == null && !c.Llegada && Ahora <= c.FechaHora.AddMinutes(30),
                Paciente = PacienteDto(Paciente(c.PacienteId)),
                Pagador = PagadorDto(Pagador(c.PagadorId)),
            };
        }

        #endregion

        #region Enlaces y mensajes

        /// <summary>Crea un enlace para enviar al paciente y devuelve su dirección.</summary>
        public string NuevoEnlace(Datos.Enlace enlace)
        {
            enlace.Referencia ??= Guid.NewGuid().ToString().ToUpperInvariant();
            Datos.Enlaces.Add(enlace);
            return UrlEnlace(enlace);
        }

        /// <summary>La dirección de un enlace según su tipo, como las de la web de pacientes.</summary>
        public string UrlEnlace(Datos.Enlace e)
        {
            var centro = Paciente(e.PacienteId)?.CentroId ?? e.CentroId ?? 4;
            return Datos.Configuracion.BaseEnlaces.TrimEnd('/') + (TipoReferenciaEmail)e.Tipo switch
            {
                TipoReferenciaEmail.RestauracionPaswd => $"/altas/setPassword.aspx?id={e.Referencia}",
                TipoReferenciaEmail.ConfigurarAppPacientes => $"/altas/ConfigurarApp.aspx?ReferenciaId={e.Referencia}&CentroId={centro}",
                TipoReferenciaEmail.VisualizacionInformes => $"/Direct.aspx?Id={e.Referencia}&CentroId={centro}",
                TipoReferenciaEmail.CallMe => $"/public/CallMe.aspx?ReferenciaId={e.Referencia}&w={centro}",
                _ => $"/public/pasarela.aspx?ReferenciaId={e.Referencia}&w={centro}",
            };
        }

        /// <summary>Envía al paciente un correo (o un SMS si no tiene correo); false si no tiene ninguno.</summary>
        public bool Enviar(Datos.Paciente p, string asunto, string texto, string enlace = null, string codigo = null)
        {
            var porCorreo = !string.IsNullOrWhiteSpace(p.Email);
            if (!porCorreo && string.IsNullOrWhiteSpace(p.Telefono))
            {
                return false;
            }
            Buzon.Enviar(Ahora, porCorreo ? "E-mail" : "SMS", porCorreo ? p.Email : p.Telefono, asunto, enlace == null ? texto : $"{texto} {enlace}", enlace, codigo);
            return true;
        }

        #endregion
    }
}
