// Stand-in for the hospital backend's Citas.svc (booking, my appointments), CallMe.svc and
// Citacion.svc.
using System.Globalization;
using DataContracts;
using Newtonsoft.Json.Linq;

namespace Servidor
{
    /// <summary>
    /// Citas: centros, pagadores, especialidades y médicos; huecos libres calculados de las agendas; reservas,
    /// citas, anulaciones y retrasos; peticiones de llamada y recordatorios por correo.
    /// </summary>
    static class ServiciosCitas
    {
        /// <summary>CodigoRespuestaWS.HuecoNoDisponible de la app.</summary>
        const int HuecoNoDisponible = 5;
        const string HuecoOcupado = "La hora elegida ya no está libre. Elija otra, por favor.";

        // Los métodos aceptan el DTO que trae cada dato (ComunDto, CitaParametrosDto, CitaDto...) o el dato mismo.
        static int? CentroId(Peticion p) => p.Id("Centro.CentroId", "CentroCitaId", "CentroId");
        static int? PacienteId(Peticion p) => p.Id("Paciente.PacienteId", "PacienteId") ?? p.PacienteAutenticado;
        static int? PagadorId(Peticion p) => p.Id("Pagador.PagadorId", "PagadorId");
        static int? EspecialidadId(Peticion p) => p.Id("Especialidad.EspecialidadId", "EspecialidadId");
        static int? CondicionId(Peticion p) => p.Id("Condicion.RecursoTipoConsultaAtiendeId", "RecursoTipoConsultaAtiendeId");
        static int? CitaId(Peticion p) => p.Id("CitaId", "Cita.CitaId");

        internal static void Registrar(ServidorApp s)
        {
            s.Post("Citas.svc/ObtenerCentrosCita", p => p.Ok(p.Estado.Datos.Centros.Where(c => !c.ExcluirWeb).Select(p.Estado.CentroDto)));
            s.Post("Citas.svc/ObtenerPagadores", p => p.Ok(p.Estado.Datos.Pagadores
                .Where(x => CentroId(p) is not int centro || x.Centros.Count == 0 || x.Centros.Contains(centro))
                .Select(x => p.Estado.PagadorDto(x))));
            s.Post("Citas.svc/ObtenerColectivos", p => p.Ok(p.Estado.Pagador(PagadorId(p))?.Colectivos ?? new List<ColectivoDto>()));
            s.Post("Citas.svc/ValidarAsociarPagador", ValidarAsociarPagador);
            s.Post("Citas.svc/ObtenerEspecialidadesCita", p =>
            {
                var centro = p.Estado.Centro(CentroId(p));
                return p.Ok(p.Estado.Datos.Especialidades.Where(x => p.Estado.Medicos(centro?.CentroId, x.EspecialidadId).Any()).Select(x => p.Estado.EspecialidadDto(x, centro)));
            });
            s.Post("Citas.svc/ObtenerCondicionesEspecialidad", p =>
            {
                var medicos = p.Estado.Medicos(CentroId(p), EspecialidadId(p)).ToList();
                var condiciones = p.Estado.Especialidad(EspecialidadId(p))?.Condiciones ?? new List<CondicionDto>();
                return p.Ok(condiciones.Where(c => medicos.Any(m => m.Condiciones.Contains(c.RecursoTipoConsultaAtiendeId))));
            });
            s.Post("Citas.svc/ObtenerFacultativosEspecialidad", p => p.Ok(p.Estado.Medicos(CentroId(p), EspecialidadId(p), CondicionId(p)).Select(m => p.Estado.RecursoDto(m, CondicionId(p)))));
            // El aviso de la especialidad, si tiene: el texto tal cual, que la app muestra.
            s.Post("Citas.svc/ObtenerCondicionInformativa", p => p.Ok(p.Estado.Especialidad(EspecialidadId(p))?.TextoInformativo));
            // Los días (a las 00:00) con algún hueco libre entre FechaHuecosDesde y FechaHuecosHasta (60 días si no se da).
            s.Post("Citas.svc/ObtenerFechasConHueco", p =>
            {
                var parametros = p.Leer<CitaParametrosDto>();
                var dias = parametros == null ? new List<DateTime>() : HuecosDe(p, parametros, 60).Select(h => h.Fecha.Date).Distinct().ToList();
                return p.Ok(dias, dias.Count == 0 ? "No hay horas libres en esas fechas." : null);
            });
            s.Post("Citas.svc/ObtenerHuecosRangoFechas", ObtenerHuecosRangoFechas);
            s.Post("Citas.svc/ReservarHuecoCita", ReservarHuecoCita);
            s.Post("Citas.svc/LiberarHuecosReservados", p =>
            {
                var huecos = p.Datos is JArray ? p.Leer<HuecoCitaDto[]>() : p.Leer<ReservarHuecosDto>()?.ListaHuecos;
                foreach (var h in huecos ?? Array.Empty<HuecoCitaDto>())
                {
                    p.Estado.Reservas.RemoveAll(r => r.DispositivoId == p.DispositivoId && r.RecursoId == h.RecursoId && r.Fecha == Estado.FechaHueco(h));
                }
                return p.Ok();
            });
            s.Post("Citas.svc/DarCita", DarCita);
            // Las citas de hoy en adelante, por fecha.
            s.Post("Citas.svc/ObtenerCitasPaciente", p =>
            {
                var id = PacienteId(p);
                return p.Estado.Paciente(id) == null ? p.Error("Paciente no encontrado.", (int)CodigoRespuestaApp.PacienteNoEncontrado)
                    : Ajeno(p, id) ?? p.Ok(p.Estado.Datos.Citas.Where(c => c.PacienteId == id && !c.Anulada && c.FechaHora >= p.Estado.Ahora.Date).OrderBy(c => c.FechaHora).Select(p.Estado.CitaDto));
            });
            s.Post("Citas.svc/AnularCita", AnularCita);
            s.Post("Citas.svc/SolicitarRetrasoCita", SolicitarRetrasoCita);
            s.Post("CallMe.svc/RegistrarCallMe", RegistrarCallMe);

            s.Get("Citacion.svc/ObtenerRecordatorioCitasPorEmail", p => ServiciosUsuario.ConPaciente(p, pac => p.OkB(new { Avisar = pac.AvisoCitasEmail })));
            s.Get("Citacion.svc/CambiarRecordatorioCitasPorEmail", p => ServiciosUsuario.ConPaciente(p, pac =>
            {
                pac.AvisoCitasEmail = p.QBool("avisar") ?? pac.AvisoCitasEmail;
                return p.OkB(new { Avisar = pac.AvisoCitasEmail });
            }), privado: true);
        }

        /// <summary>Error si la petición trae la sesión de otro paciente.</summary>
        static RespuestaAppDto Ajeno(Peticion p, int? pacienteId) =>
            p.PacienteAutenticado != null && p.PacienteAutenticado != pacienteId
                ? p.Error("No tiene acceso a los datos de este paciente.", (int)CodigoRespuestaApp.ErrorAutenticacion) : null;

        /// <summary>La cita sin anular de la petición, si es del paciente que la pide; si no, la respuesta de error.</summary>
        static RespuestaAppDto CitaDelPaciente(Peticion p, out Datos.Cita cita)
        {
            cita = p.Estado.Datos.Citas.FirstOrDefault(c => c.CitaId == CitaId(p) && !c.Anulada);
            return cita == null ? p.Error("No se encuentra la cita.") : Ajeno(p, cita.PacienteId);
        }

        /// <summary>Los huecos libres que piden unos parámetros de cita, dentro de HoraDesde-HoraHasta si se dan.</summary>
        static List<HuecoCitaDto> HuecosDe(Peticion p, CitaParametrosDto c, int diasPorDefecto)
        {
            var e = p.Estado;
            var desde = c.FechaHuecosDesde < e.Ahora ? e.Ahora : c.FechaHuecosDesde;
            var hasta = c.FechaHuecosHasta > desde ? c.FechaHuecosHasta : desde.Date.AddDays(diasPorDefecto);
            hasta = hasta > desde.AddDays(92) ? desde.AddDays(92) : hasta;
            var condicion = c.Condicion?.RecursoTipoConsultaAtiendeId;
            var medicos = e.Medicos(c.Centro?.CentroId, c.Especialidad?.EspecialidadId, condicion, c.Recurso?.RecursoId);
            return e.Huecos(medicos, desde, hasta, p.DispositivoId, condicion)
                .Where(h => c.HoraHasta <= c.HoraDesde || (h.Hora >= c.HoraDesde && h.Hora < c.HoraHasta))
                .OrderBy(h => h.Fecha).ToList();
        }

        /// <summary>Devuelve los parámetros con HuecosLibres y HoraDesde/HoraHasta (todo el día si no se daban).</summary>
        static RespuestaAppDto ObtenerHuecosRangoFechas(Peticion p)
        {
            var parametros = p.Leer<CitaParametrosDto>();
            if (parametros == null)
            {
                return p.Error("Faltan los parámetros de la cita.");
            }
            parametros.HuecosLibres = HuecosDe(p, parametros, 1).ToArray();
            if (parametros.HoraHasta <= parametros.HoraDesde)
            {
                parametros.HoraDesde = TimeSpan.Zero;
                parametros.HoraHasta = new TimeSpan(23, 59, 59);
            }
            parametros.FechaHoraProximoHueco = parametros.HuecosLibres.FirstOrDefault()?.Fecha;
            return p.Ok(parametros, parametros.HuecosLibres.Length == 0 ? "No quedan horas libres ese día. Pruebe con otro." : null);
        }

        /// <summary>Guarda los huecos al dispositivo unos minutos, mientras el nuevo paciente se da de alta.</summary>
        static RespuestaAppDto ReservarHuecoCita(Peticion p)
        {
            var e = p.Estado;
            var huecos = p.Leer<ReservarHuecosDto>()?.ListaHuecos;
            if (huecos == null || huecos.Length == 0)
            {
                return p.Error("No se ha indicado ninguna hora.");
            }
            if (huecos.Any(h => !e.EsHuecoLibre(h.RecursoId, Estado.FechaHueco(h), p.DispositivoId)))
            {
                return p.Error(HuecoOcupado, HuecoNoDisponible);
            }
            var minutos = e.Datos.Configuracion.MinutosReservaHueco;
            foreach (var h in huecos)
            {
                e.Reservas.RemoveAll(r => r.RecursoId == h.RecursoId && r.Fecha == Estado.FechaHueco(h));
                e.Reservas.Add(new Estado.Reserva(h.RecursoId, Estado.FechaHueco(h), p.DispositivoId, e.Ahora.AddMinutes(minutos)));
            }
            var fecha = Estado.FechaHueco(huecos[0]);
            return p.Ok(null, string.Create(CultureInfo.InvariantCulture, $"Le guardamos la hora del {fecha:dd/MM/yyyy} a las {fecha:HH:mm} durante {minutos} minutos mientras completa sus datos."));
        }

        /// <summary>
        /// Da la cita del hueco elegido (con EsEdicionCita, en lugar de la cita CitaId) y envía al paciente la
        /// confirmación con un enlace para modificarla.
        /// </summary>
        static RespuestaAppDto DarCita(Peticion p)
        {
            var e = p.Estado;
            var parametros = p.Leer<CitaParametrosDto>();
            var paciente = e.Paciente(parametros?.Paciente?.PacienteId);
            if (paciente == null || parametros.HuecoCita == null)
            {
                return p.Error("Faltan el paciente o la hora de la cita.");
            }
            var fecha = Estado.FechaHueco(parametros.HuecoCita);
            var medico = e.Medico(parametros.HuecoCita.RecursoId);
            if (Ajeno(p, paciente.PacienteId) is { } ajeno)
            {
                return ajeno;
            }
            if (medico == null || !e.EsHuecoLibre(medico.RecursoId, fecha, p.DispositivoId))
            {
                return p.Error(HuecoOcupado, HuecoNoDisponible);
            }
            Datos.Cita anterior = null;
            if (parametros.EsEdicionCita)
            {
                anterior = e.Datos.Citas.FirstOrDefault(c => c.CitaId == parametros.CitaId && c.PacienteId == paciente.PacienteId && !c.Anulada);
                if (anterior == null)
                {
                    return p.Error("No se encuentra la cita que quiere cambiar.");
                }
                anterior.Anulada = true;
            }
            e.Reservas.RemoveAll(r => r.RecursoId == medico.RecursoId && r.Fecha == fecha);
            var cita = new Datos.Cita
            {
                CitaId = e.Datos.Citas.Select(c => c.CitaId).DefaultIfEmpty(0).Max() + 1,
                PacienteId = paciente.PacienteId,
                RecursoId = medico.RecursoId,
                PagadorId = parametros.Pagador?.PagadorId ?? paciente.PagadorId,
                FechaHora = fecha,
            };
            e.Datos.Citas.Add(cita);
            var dto = e.CitaDto(cita);
            var enlace = e.NuevoEnlace(new Datos.Enlace { Tipo = (int)TipoReferenciaEmail.EdicionCita, PacienteId = paciente.PacienteId, CitaId = cita.CitaId });
            e.Enviar(paciente, anterior == null ? "Cita confirmada" : "Cita modificada",
                $"{dto.NomEspecialidad} con {dto.NomMedico} en {dto.NomCentro}, el {dto.FechaCita} a las {dto.HoraCita}. Para modificarla o anularla:", enlace);
            return p.Ok(dto);
        }

        static RespuestaAppDto AnularCita(Peticion p)
        {
            var e = p.Estado;
            if (CitaDelPaciente(p, out var cita) is { } error)
            {
                return error;
            }
            if (cita.FechaHora < e.Ahora)
            {
                return p.Error("No se puede anular una cita que ya ha pasado.");
            }
            cita.Anulada = true;
            var dto = e.CitaDto(cita);
            return p.Ok(null, $"Su cita del {dto.FechaCita} a las {dto.HoraCita} ha sido anulada.");
        }

        /// <summary>Aviso de que el paciente llegará tarde (Retraso, en minutos; 15 si no se da) a una cita de hoy.</summary>
        static RespuestaAppDto SolicitarRetrasoCita(Peticion p)
        {
            var e = p.Estado;
            if (CitaDelPaciente(p, out var cita) is { } error)
            {
                return error;
            }
            if (e.CitaDto(cita).PermitirRetraso != true)
            {
                return p.Error("Solo se puede avisar de un retraso el mismo día de la cita, antes de la hora y una vez.");
            }
            cita.Retraso = (short)Math.Clamp(p.Id("Retraso") ?? 15, 5, 120);
            var dto = e.CitaDto(cita);
            return p.Ok(dto, $"Hemos avisado en {dto.NomCentro} de que llegará unos {cita.Retraso} minutos tarde.");
        }

        static RespuestaAppDto ValidarAsociarPagador(Peticion p)
        {
            var e = p.Estado;
            var pagador = e.Pagador(PagadorId(p));
            if (pagador == null)
            {
                return p.Error("La aseguradora indicada no existe.");
            }
            var tarjeta = (string)(p.Datos?.SelectToken("Pagador.NumeroTarjeta") ?? p.Datos?.SelectToken("NumeroTarjeta"));
            var paciente = e.Paciente(p.Id("Paciente.PacienteId"));
            // No se pide la tarjeta: ninguna página de pedir cita la pregunta; se guarda si llega.
            if (paciente != null)
            {
                paciente.PagadorId = pagador.PagadorId;
            }
            var dto = e.PagadorDto(pagador, p.Id("Pagador.Colectivo.ColectivoId", "Colectivo.ColectivoId"));
            dto.NumeroTarjeta = tarjeta;
            return p.Ok(dto);
        }

        static RespuestaAppDto RegistrarCallMe(Peticion p)
        {
            var llamada = p.Leer<CallMeDto>();
            if (string.IsNullOrWhiteSpace(llamada?.Telefono))
            {
                return p.Error("Indique un teléfono de contacto.");
            }
            if (llamada.DesdeHoraLlamada == null || llamada.HastaHoraLlamada == null || llamada.DesdeHoraLlamada >= llamada.HastaHoraLlamada)
            {
                return p.Error("La franja horaria no es válida.");
            }
            p.Estado.Llamadas.Add(llamada);
            Console.WriteLine($"[CallMe] Llamar a {llamada.Telefono} entre {llamada.DesdeHoraLlamada:hh\\:mm} y {llamada.HastaHoraLlamada:hh\\:mm} (paciente {llamada.PacienteId}, cita {llamada.CitaId})");
            return p.Ok();
        }

        /// <summary>
        /// Datos de un enlace de cita (PedirCitaEmail) o de prueba (CitasRXWeb): los parámetros de la cita y, en las
        /// pruebas, la petición, el aviso de claustrofobia, las advertencias y la preparación.
        /// </summary>
        internal static void CompletarEnlaceCita(Estado e, Datos.Enlace enlace, AppLinkDataDto respuesta)
        {
            var centro = e.Centro(enlace.CentroId);
            var especialidad = e.Especialidad(enlace.EspecialidadId);
            var pagador = e.Pagador(enlace.PagadorId ?? e.Paciente(enlace.PacienteId)?.PagadorId ?? 1);
            var parametros = new CitaParametrosDto
            {
                Paciente = respuesta.Paciente,
                PacienteId = respuesta.Paciente?.PacienteId ?? 0,
                Centro = e.CentroDto(centro),
                Especialidad = e.EspecialidadDto(especialidad, centro),
                Condicion = especialidad?.Condiciones.FirstOrDefault(c => c.RecursoTipoConsultaAtiendeId == enlace.CondicionId),
                Pagador = e.PagadorDto(pagador),
                FechaHuecosDesde = e.Ahora.Date,
                FechaHuecosHasta = e.Ahora.Date.AddDays(60),
                HoraHasta = new TimeSpan(23, 59, 59),
            };
            respuesta.PagadorId = pagador?.PagadorId;
            if (enlace.Prueba != null)
            {
                var peticion = new PeticionDto
                {
                    PeticionId = e.Datos.Enlaces.IndexOf(enlace) + 1,
                    TituloPrueba = enlace.Prueba,
                    PacienteId = enlace.PacienteId,
                    CentroRealizaId = centro?.CentroId,
                    NomCentroRealiza = centro?.NomCentro,
                    EspecialidadId = especialidad?.EspecialidadId,
                    NomEspecialidad = especialidad?.NomEspecialidad,
                    PagadorId = pagador?.PagadorId,
                    NomPagador = pagador?.NomPagador,
                    PosibleClaustrofobia = enlace.Claustrofobia,
                };
                parametros.Peticion = peticion;
                parametros.PeticionesCita = new[] { peticion };
                respuesta.ListaPeticiones = parametros.PeticionesCita;
                respuesta.PeticionEmailId = peticion.PeticionId;
                respuesta.CentroCitaPeticionEmailId = centro?.CentroId;
                respuesta.MostrarAvisoClaustrofobia = enlace.Claustrofobia;
                respuesta.MensajeClaustrofobia = !enlace.Claustrofobia ? null : new AvisoClaustrofobiaDto
                {
                    Titulo = "Aviso de claustrofobia",
                    TextoDescripcion = "La prueba se hace dentro de un equipo cerrado. Si padece claustrofobia, consulte a su médico antes de pedir la cita.",
                    TextoCheckbox = "No padezco claustrofobia o vendré con la medicación que me indique mi médico.",
                    TextoBoton = "Continuar",
                };
                respuesta.ListaAdvertencias = enlace.Advertencias?.ToArray();
                respuesta.InfoPreparacion = enlace.Preparacion;
                respuesta.AlertaContraste = enlace.AlertaContraste;
            }
            respuesta.ParametrosCita = Estado.Json(parametros);
        }
    }
}
