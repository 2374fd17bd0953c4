// Stand-in for the hospital backend's Configuracion.svc, Report.svc and Generico.svc.
using DataContracts;

namespace Servidor
{
    /// <summary>
    /// Configuración de la app, registro de dispositivos e informes, y listas genéricas.
    /// </summary>
    static class ServiciosConfiguracion
    {
        /// <summary>IdiomaId de cada código de idioma de la app (Helper.Idiomas).</summary>
        static readonly Dictionary<string, int> IdiomaIds = new(StringComparer.OrdinalIgnoreCase) { ["es"] = 1, ["gb"] = 3, ["de"] = 5, ["no"] = 7, ["nl"] = 14 };

        internal static void Registrar(ServidorApp s)
        {
            // Con texto en ServicioNoDisponible la app lo muestra y se cierra; vacío, el servicio está disponible.
            s.Post("Configuracion.svc/EstaServicioAppDisponible", p => p.Ok(null, p.Estado.Datos.Configuracion.ServicioNoDisponible));
            // La licencia viaja como HTML tal cual; sin licencia la app usa la suya.
            s.Post("Configuracion.svc/ObtenerLicenciaApp", p => p.Ok(p.Estado.Datos.Configuracion.LicenciaHtml));
            s.Post("Configuracion.svc/ObtenerInformacionContacto", p => p.Ok(p.Estado.Datos.Configuracion.Contacto));
            s.Post("Configuracion.svc/ActualizarIdioma", p =>
            {
                var datos = p.Leer<ActualizarIdiomaDto>();
                p.Estado.ObtenerDispositivo(datos?.DispositivoId ?? p.DispositivoId).Idioma = datos?.IdiomaISO;
                return p.Ok();
            });

            s.Post("Report.svc/RegistrarDispositivo", GuardarDispositivo);
            s.Post("Report.svc/GuardarInformacionDispositivo", GuardarDispositivo);
            s.Post("Report.svc/RegistrarPushToken", p =>
            {
                var datos = p.Leer<PushTokenDto>();
                if (string.IsNullOrWhiteSpace(datos?.Token) || p.DispositivoId == null)
                {
                    return p.Error("Falta el token o el dispositivo.");
                }
                var dispositivo = p.Estado.ObtenerDispositivo(p.DispositivoId);
                dispositivo.Token = datos.Token;
                dispositivo.CentrosToken = datos.CentrosBd;
                return p.Ok();
            });
            s.Post("Report.svc/ReportNotificacionPush", p =>
            {
                p.Estado.Notificaciones.Add(p.Leer<NotificacionPushDto>());
                return p.Ok();
            });
            s.Post("Report.svc/LogReport", p =>
            {
                Console.WriteLine($"[LogReport] Dispositivo {p.DispositivoId}:{p.Dto.Datos}");
                return p.Ok();
            });

            // El NHC (id 0) lo añade la propia app para el alta en el portal.
            s.Post("Generico.svc/ObtenerDocumentosIdentificacion", p => p.Ok(p.Estado.Datos.TiposDocumento));
            s.Post("Generico.svc/ObtenerMensajesOnline", p =>
            {
                var idioma = IdiomaIds.GetValueOrDefault((p.Dto.Idioma ?? "es").Split('-')[0], 1);
                var mensajes = p.Estado.Datos.MensajesOnline;
                return p.Ok(mensajes.Any(m => m.IdiomaId == idioma) ? mensajes.Where(m => m.IdiomaId == idioma) : mensajes.Where(m => m.IdiomaId == 1));
            });
        }

        /// <summary>Alta o actualización del dispositivo (RegistrarDispositivo y GuardarInformacionDispositivo).</summary>
        static RespuestaAppDto GuardarDispositivo(Peticion p)
        {
            var info = p.Leer<DispositivoDto>();
            var id = info?.DispositivoId ?? p.DispositivoId;
            if (string.IsNullOrWhiteSpace(id))
            {
                return p.Error("Falta el identificador del dispositivo.");
            }
            p.Estado.ObtenerDispositivo(id).Info = info;
            return p.Ok();
        }
    }
}
