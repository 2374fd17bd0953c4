namespace DataContracts {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    public class DataContractsClient : System.ServiceModel.ClientBase<IDataContracts>, IDataContracts {
        
        public DataContractsClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeActualizarPasswordDtoAsync(ActualizarPasswordDto actualizarPassword) {
            return base.Channel.ExposeActualizarPasswordDtoAsync(actualizarPassword);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeAltaPacienteDTOAsync(AltaPacienteDTO formularioAlta) {
            return base.Channel.ExposeAltaPacienteDTOAsync(formularioAlta);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeAppLinkDataDtoAsync(AppLinkDataDto appLink) {
            return base.Channel.ExposeAppLinkDataDtoAsync(appLink);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeAvisoClaustrofobiaDtoAsync(AvisoClaustrofobiaDto avisoClaustrofobia) {
            return base.Channel.ExposeAvisoClaustrofobiaDtoAsync(avisoClaustrofobia);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeBaseDTOAsync(BaseDTO baseDto) {
            return base.Channel.ExposeBaseDTOAsync(baseDto);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeCallMeDtoAsync(CallMeDto callMe) {
            return base.Channel.ExposeCallMeDtoAsync(callMe);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeCitaDtoAsync(CitaDto cita) {
            return base.Channel.ExposeCitaDtoAsync(cita);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeCitaParametrosDtoAsync(CitaParametrosDto citaParametros) {
            return base.Channel.ExposeCitaParametrosDtoAsync(citaParametros);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeColectivoDtoAsync(ColectivoDto colectivo) {
            return base.Channel.ExposeColectivoDtoAsync(colectivo);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeComunDtoAsync(ComunDto comun) {
            return base.Channel.ExposeComunDtoAsync(comun);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeCondicionDtoAsync(CondicionDto condicion) {
            return base.Channel.ExposeCondicionDtoAsync(condicion);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeDispositivoDtoOAsync(DispositivoDto dispositivo) {
            return base.Channel.ExposeDispositivoDtoOAsync(dispositivo);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeDocumentoDtoAsync(DocumentoDto documento) {
            return base.Channel.ExposeDocumentoDtoAsync(documento);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeInformacionContactoDtoAsync(
                    InformacionContactoDto informacionContacto) {
            return base.Channel.ExposeInformacionContactoDtoAsync(informacionContacto);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeMensajeIdiomaDTOAsync(MensajeIdiomaDTO mensajeIdioma) {
            return base.Channel.ExposeMensajeIdiomaDTOAsync(mensajeIdioma);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeNotificacionPushDtoAsync(NotificacionPushDto notificacionPush) {
            return base.Channel.ExposeNotificacionPushDtoAsync(notificacionPush);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposePacienteDtoAsync(PacienteDto paciente) {
            return base.Channel.ExposePacienteDtoAsync(paciente);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeActualizarIdiomaDtoAsync(ActualizarIdiomaDto actualizarIdioma) {
            return base.Channel.ExposeActualizarIdiomaDtoAsync(actualizarIdioma);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposePagadorDtoAsync(PagadorDto pagador) {
            return base.Channel.ExposePagadorDtoAsync(pagador);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposePeticionDtoAsync(PeticionAppDto peticion) {
            return base.Channel.ExposePeticionDtoAsync(peticion);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposePushTokenDtoAsync(PushTokenDto pushToken) {
            return base.Channel.ExposePushTokenDtoAsync(pushToken);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeReservarHuecosDtoAsync(ReservarHuecosDto reservarHuecos) {
            return base.Channel.ExposeReservarHuecosDtoAsync(reservarHuecos);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeRespuestaCodigoEnumAsync(CodigoRespuestaApp respuestaCodigo) {
            return base.Channel.ExposeRespuestaCodigoEnumAsync(respuestaCodigo);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeSalaEsperaDtoAsync(SalaEsperaDto salaEspera) {
            return base.Channel.ExposeSalaEsperaDtoAsync(salaEspera);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeTipoAltaPacienteEnumAsync(TipoAltaPaciente tipoAlta) {
            return base.Channel.ExposeTipoAltaPacienteEnumAsync(tipoAlta);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeTipoDocumentoEnumAsync(TipoDocumento tipoDocumento) {
            return base.Channel.ExposeTipoDocumentoEnumAsync(tipoDocumento);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeTipoDocumentoIdentificacionDtoAsync(
                    TipoDocumentoIdentificacionDto tipoDocumento) {
            return base.Channel.ExposeTipoDocumentoIdentificacionDtoAsync(tipoDocumento);
        }
        
        public System.Threading.Tasks.Task<RespuestaAppDto> ExposeTipoReferenciaEmailEnumAsync(TipoReferenciaEmail referenciaEmail) {
            return base.Channel.ExposeTipoReferenciaEmailEnumAsync(referenciaEmail);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
    }
}
