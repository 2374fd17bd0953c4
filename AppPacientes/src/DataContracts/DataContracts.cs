namespace DataContracts {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CodigoRespuestaApp", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO.Enums")]
    public enum CodigoRespuestaApp : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ok = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ErrorAutenticacion = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PacienteNoEncontrado = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ErrorDispositivoInvalido = 15,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TipoAltaPaciente", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO.Enums")]
    public enum TipoAltaPaciente : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AltaPaciente = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AltaPacienteCita = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        AltaUsuarioPortal = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TipoDocumento", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO.Enums")]
    public enum TipoDocumento : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Nhc = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Nif = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Nie = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pasaporte = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IdExtranjero = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TipoReferenciaEmail", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO.Enums")]
    public enum TipoReferenciaEmail : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotificacionCitaFutura = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoPresentadosCita = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VisualizacionInformes = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccesoBridaniaOnline = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConfigurarAppPacientes = 41,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestauracionPaswd = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        CampanaMarketing = 6,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        CitasRXWeb = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VerificacionColaborador = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PedirCitaEmail = 9,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        EdicionCita = 10,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        CampanaMarketingCitarPrestacion = 61,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CallMe = -100,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AbrirApp = -101,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DataContracts.IDataContracts")]
    public interface IDataContracts {
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeActualizarPasswordDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeActualizarPasswordDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeActualizarPasswordDtoAsync(DataContracts.ActualizarPasswordDto actualizarPassword);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeAltaPacienteDTO", ReplyAction="http://tempuri.org/IDataContracts/ExposeAltaPacienteDTOResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeAltaPacienteDTOAsync(DataContracts.AltaPacienteDTO formularioAlta);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeAppLinkDataDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeAppLinkDataDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeAppLinkDataDtoAsync(DataContracts.AppLinkDataDto appLink);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeAvisoClaustrofobiaDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeAvisoClaustrofobiaDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeAvisoClaustrofobiaDtoAsync(DataContracts.AvisoClaustrofobiaDto avisoClaustrofobia);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeBaseDTO", ReplyAction="http://tempuri.org/IDataContracts/ExposeBaseDTOResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeBaseDTOAsync(DataContracts.BaseDTO baseDto);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeCallMeDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeCallMeDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeCallMeDtoAsync(DataContracts.CallMeDto callMe);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeCitaDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeCitaDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeCitaDtoAsync(DataContracts.CitaDto cita);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeCitaParametrosDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeCitaParametrosDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeCitaParametrosDtoAsync(DataContracts.CitaParametrosDto citaParametros);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeColectivoDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeColectivoDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeColectivoDtoAsync(DataContracts.ColectivoDto colectivo);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeComunDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeComunDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeComunDtoAsync(DataContracts.ComunDto comun);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeCondicionDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeCondicionDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeCondicionDtoAsync(DataContracts.CondicionDto condicion);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeDispositivoDtoO", ReplyAction="http://tempuri.org/IDataContracts/ExposeDispositivoDtoOResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeDispositivoDtoOAsync(DataContracts.DispositivoDto dispositivo);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeDocumentoDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeDocumentoDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeDocumentoDtoAsync(DataContracts.DocumentoDto documento);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeInformacionContactoDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeInformacionContactoDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeInformacionContactoDtoAsync(DataContracts.InformacionContactoDto informacionContacto);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeMensajeIdiomaDTO", ReplyAction="http://tempuri.org/IDataContracts/ExposeMensajeIdiomaDTOResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeMensajeIdiomaDTOAsync(DataContracts.MensajeIdiomaDTO mensajeIdioma);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeNotificacionPushDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeNotificacionPushDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeNotificacionPushDtoAsync(DataContracts.NotificacionPushDto notificacionPush);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposePacienteDto", ReplyAction="http://tempuri.org/IDataContracts/ExposePacienteDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposePacienteDtoAsync(DataContracts.PacienteDto paciente);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeActualizarIdiomaDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeActualizarIdiomaDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeActualizarIdiomaDtoAsync(DataContracts.ActualizarIdiomaDto actualizarIdioma);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposePagadorDto", ReplyAction="http://tempuri.org/IDataContracts/ExposePagadorDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposePagadorDtoAsync(DataContracts.PagadorDto pagador);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposePeticionDto", ReplyAction="http://tempuri.org/IDataContracts/ExposePeticionDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposePeticionDtoAsync(DataContracts.PeticionAppDto peticion);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposePushTokenDto", ReplyAction="http://tempuri.org/IDataContracts/ExposePushTokenDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposePushTokenDtoAsync(DataContracts.PushTokenDto pushToken);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeReservarHuecosDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeReservarHuecosDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeReservarHuecosDtoAsync(DataContracts.ReservarHuecosDto reservarHuecos);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeRespuestaCodigoEnum", ReplyAction="http://tempuri.org/IDataContracts/ExposeRespuestaCodigoEnumResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeRespuestaCodigoEnumAsync(DataContracts.CodigoRespuestaApp respuestaCodigo);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeSalaEsperaDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeSalaEsperaDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeSalaEsperaDtoAsync(DataContracts.SalaEsperaDto salaEspera);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeTipoAltaPacienteEnum", ReplyAction="http://tempuri.org/IDataContracts/ExposeTipoAltaPacienteEnumResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeTipoAltaPacienteEnumAsync(DataContracts.TipoAltaPaciente tipoAlta);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeTipoDocumentoEnum", ReplyAction="http://tempuri.org/IDataContracts/ExposeTipoDocumentoEnumResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeTipoDocumentoEnumAsync(DataContracts.TipoDocumento tipoDocumento);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeTipoDocumentoIdentificacionDto", ReplyAction="http://tempuri.org/IDataContracts/ExposeTipoDocumentoIdentificacionDtoResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeTipoDocumentoIdentificacionDtoAsync(DataContracts.TipoDocumentoIdentificacionDto tipoDocumento);
        
        /// <returns>
        /// El valor devuelto representa una operación asincrónica en curso.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataContracts/ExposeTipoReferenciaEmailEnum", ReplyAction="http://tempuri.org/IDataContracts/ExposeTipoReferenciaEmailEnumResponse")]
        System.Threading.Tasks.Task<DataContracts.RespuestaAppDto> ExposeTipoReferenciaEmailEnumAsync(DataContracts.TipoReferenciaEmail referenciaEmail);
    }
}
