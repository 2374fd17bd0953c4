namespace DataContracts {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ActualizarPasswordDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class ActualizarPasswordDto : object {
        
        private bool EsRestauracionPasswordField;
        
        private PacienteDto PacienteField;
        
        private string PasswordActualCifradoField;
        
        private string PasswordNuevoCifradoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EsRestauracionPassword {
            get {
                return this.EsRestauracionPasswordField;
            }
            set {
                this.EsRestauracionPasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PacienteDto Paciente {
            get {
                return this.PacienteField;
            }
            set {
                this.PacienteField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PasswordActualCifrado {
            get {
                return this.PasswordActualCifradoField;
            }
            set {
                this.PasswordActualCifradoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PasswordNuevoCifrado {
            get {
                return this.PasswordNuevoCifradoField;
            }
            set {
                this.PasswordNuevoCifradoField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PacienteDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class PacienteDto : object {
        
        private string AliasField;
        
        private System.Nullable<int> CentroIdField;
        
        private string ClaveField;
        
        private string ClavePrivadaField;
        
        private string EmailField;
        
        private string HoraCenaField;
        
        private string HoraComidaField;
        
        private string HoraDesayunoField;
        
        private string HoraDesdeField;
        
        private string HoraHastaField;
        
        private string NomCentrosAsociadosField;
        
        private string NombreApellidosField;
        
        private System.Nullable<int> PacienteIdField;
        
        private string TelefonoField;
        
        private bool TokenRegisteredField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Alias {
            get {
                return this.AliasField;
            }
            set {
                this.AliasField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CentroId {
            get {
                return this.CentroIdField;
            }
            set {
                this.CentroIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Clave {
            get {
                return this.ClaveField;
            }
            set {
                this.ClaveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClavePrivada {
            get {
                return this.ClavePrivadaField;
            }
            set {
                this.ClavePrivadaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email {
            get {
                return this.EmailField;
            }
            set {
                this.EmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HoraCena {
            get {
                return this.HoraCenaField;
            }
            set {
                this.HoraCenaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HoraComida {
            get {
                return this.HoraComidaField;
            }
            set {
                this.HoraComidaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HoraDesayuno {
            get {
                return this.HoraDesayunoField;
            }
            set {
                this.HoraDesayunoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HoraDesde {
            get {
                return this.HoraDesdeField;
            }
            set {
                this.HoraDesdeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HoraHasta {
            get {
                return this.HoraHastaField;
            }
            set {
                this.HoraHastaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomCentrosAsociados {
            get {
                return this.NomCentrosAsociadosField;
            }
            set {
                this.NomCentrosAsociadosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreApellidos {
            get {
                return this.NombreApellidosField;
            }
            set {
                this.NombreApellidosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PacienteId {
            get {
                return this.PacienteIdField;
            }
            set {
                this.PacienteIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Telefono {
            get {
                return this.TelefonoField;
            }
            set {
                this.TelefonoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TokenRegistered {
            get {
                return this.TokenRegisteredField;
            }
            set {
                this.TokenRegisteredField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RespuestaAppDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class RespuestaAppDto : object {
        
        private int CodigoRespuestaField;
        
        private string DatosRespuestaField;
        
        private string MensajeRespuestaField;
        
        private string MensajeUsuarioField;
        
        private bool OkField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CodigoRespuesta {
            get {
                return this.CodigoRespuestaField;
            }
            set {
                this.CodigoRespuestaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatosRespuesta {
            get {
                return this.DatosRespuestaField;
            }
            set {
                this.DatosRespuestaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MensajeRespuesta {
            get {
                return this.MensajeRespuestaField;
            }
            set {
                this.MensajeRespuestaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MensajeUsuario {
            get {
                return this.MensajeUsuarioField;
            }
            set {
                this.MensajeUsuarioField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Ok {
            get {
                return this.OkField;
            }
            set {
                this.OkField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BaseDTO", Namespace="http://schemas.datacontract.org/2004/07/GH.Generico.DTO")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AltaPacienteDTO))]
    public partial class BaseDTO : object {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AltaPacienteDTO", Namespace="http://schemas.datacontract.org/2004/07/GH.Generico.DTO.Paciente")]
    public partial class AltaPacienteDTO : BaseDTO {
        
        private string Apellido1Field;
        
        private string Apellido2Field;
        
        private System.Nullable<int> AppBuildField;
        
        private System.Nullable<short> CanalIdField;
        
        private System.Nullable<int> CentroBDIdField;
        
        private System.Nullable<int> CentroFisicoIdField;
        
        private System.Nullable<int> ColectivoIdField;
        
        private string DocumentoField;
        
        private string EmailField;
        
        private System.Nullable<System.DateTime> FechaAltaField;
        
        private System.Nullable<System.DateTime> FechaNacimientoField;
        
        private System.Nullable<int> IdiomaIdField;
        
        private string IpField;
        
        private System.Nullable<double> LatitudField;
        
        private System.Nullable<double> LongitudField;
        
        private string NacionalidadIdField;
        
        private string NhcField;
        
        private string NombreField;
        
        private string NumeroTarjetaField;
        
        private System.Nullable<int> PacienteIdField;
        
        private System.Nullable<int> PagadorIdField;
        
        private System.Nullable<int> ProcedenciaAltaIdField;
        
        private System.Nullable<int> SexoIdField;
        
        private bool SoloAltaPortalOnlineField;
        
        private string TelefonoField;
        
        private System.Nullable<short> TipoDocumentoIdField;
        
        private System.Nullable<int> UsuarioCreacionIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Apellido1 {
            get {
                return this.Apellido1Field;
            }
            set {
                this.Apellido1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Apellido2 {
            get {
                return this.Apellido2Field;
            }
            set {
                this.Apellido2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> AppBuild {
            get {
                return this.AppBuildField;
            }
            set {
                this.AppBuildField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<short> CanalId {
            get {
                return this.CanalIdField;
            }
            set {
                this.CanalIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CentroBDId {
            get {
                return this.CentroBDIdField;
            }
            set {
                this.CentroBDIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CentroFisicoId {
            get {
                return this.CentroFisicoIdField;
            }
            set {
                this.CentroFisicoIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ColectivoId {
            get {
                return this.ColectivoIdField;
            }
            set {
                this.ColectivoIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Documento {
            get {
                return this.DocumentoField;
            }
            set {
                this.DocumentoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email {
            get {
                return this.EmailField;
            }
            set {
                this.EmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaAlta {
            get {
                return this.FechaAltaField;
            }
            set {
                this.FechaAltaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaNacimiento {
            get {
                return this.FechaNacimientoField;
            }
            set {
                this.FechaNacimientoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdiomaId {
            get {
                return this.IdiomaIdField;
            }
            set {
                this.IdiomaIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Ip {
            get {
                return this.IpField;
            }
            set {
                this.IpField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> Latitud {
            get {
                return this.LatitudField;
            }
            set {
                this.LatitudField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> Longitud {
            get {
                return this.LongitudField;
            }
            set {
                this.LongitudField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NacionalidadId {
            get {
                return this.NacionalidadIdField;
            }
            set {
                this.NacionalidadIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Nhc {
            get {
                return this.NhcField;
            }
            set {
                this.NhcField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Nombre {
            get {
                return this.NombreField;
            }
            set {
                this.NombreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NumeroTarjeta {
            get {
                return this.NumeroTarjetaField;
            }
            set {
                this.NumeroTarjetaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PacienteId {
            get {
                return this.PacienteIdField;
            }
            set {
                this.PacienteIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PagadorId {
            get {
                return this.PagadorIdField;
            }
            set {
                this.PagadorIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ProcedenciaAltaId {
            get {
                return this.ProcedenciaAltaIdField;
            }
            set {
                this.ProcedenciaAltaIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> SexoId {
            get {
                return this.SexoIdField;
            }
            set {
                this.SexoIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SoloAltaPortalOnline {
            get {
                return this.SoloAltaPortalOnlineField;
            }
            set {
                this.SoloAltaPortalOnlineField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Telefono {
            get {
                return this.TelefonoField;
            }
            set {
                this.TelefonoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<short> TipoDocumentoId {
            get {
                return this.TipoDocumentoIdField;
            }
            set {
                this.TipoDocumentoIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> UsuarioCreacionId {
            get {
                return this.UsuarioCreacionIdField;
            }
            set {
                this.UsuarioCreacionIdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AppLinkDataDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class AppLinkDataDto : object {
        
        private string AlertaContrasteField;
        
        private System.Nullable<int> CentroCitaPeticionEmailIdField;
        
        private System.Nullable<int> CitaIdField;
        
        private bool CitaPeticionField;
        
        private byte[] FicheroField;
        
        private string InfoPreparacionField;
        
        private string[] ListaAdvertenciasField;
        
        private PeticionDto[] ListaPeticionesField;
        
        private AvisoClaustrofobiaDto MensajeClaustrofobiaField;
        
        private bool MostrarAvisoClaustrofobiaField;
        
        private bool NoPresentadoField;
        
        private string NombreFicheroField;
        
        private PacienteDto PacienteField;
        
        private System.Nullable<int> PagadorIdField;
        
        private string ParametrosCitaField;
        
        private System.Nullable<int> PeticionEmailIdField;
        
        private string TelefonoCallMeField;
        
        private int TipoAppLinkField;
        
        private string UrlField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AlertaContraste {
            get {
                return this.AlertaContrasteField;
            }
            set {
                this.AlertaContrasteField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CentroCitaPeticionEmailId {
            get {
                return this.CentroCitaPeticionEmailIdField;
            }
            set {
                this.CentroCitaPeticionEmailIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CitaId {
            get {
                return this.CitaIdField;
            }
            set {
                this.CitaIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CitaPeticion {
            get {
                return this.CitaPeticionField;
            }
            set {
                this.CitaPeticionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Fichero {
            get {
                return this.FicheroField;
            }
            set {
                this.FicheroField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InfoPreparacion {
            get {
                return this.InfoPreparacionField;
            }
            set {
                this.InfoPreparacionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] ListaAdvertencias {
            get {
                return this.ListaAdvertenciasField;
            }
            set {
                this.ListaAdvertenciasField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PeticionDto[] ListaPeticiones {
            get {
                return this.ListaPeticionesField;
            }
            set {
                this.ListaPeticionesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AvisoClaustrofobiaDto MensajeClaustrofobia {
            get {
                return this.MensajeClaustrofobiaField;
            }
            set {
                this.MensajeClaustrofobiaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MostrarAvisoClaustrofobia {
            get {
                return this.MostrarAvisoClaustrofobiaField;
            }
            set {
                this.MostrarAvisoClaustrofobiaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NoPresentado {
            get {
                return this.NoPresentadoField;
            }
            set {
                this.NoPresentadoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreFichero {
            get {
                return this.NombreFicheroField;
            }
            set {
                this.NombreFicheroField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PacienteDto Paciente {
            get {
                return this.PacienteField;
            }
            set {
                this.PacienteField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PagadorId {
            get {
                return this.PagadorIdField;
            }
            set {
                this.PagadorIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ParametrosCita {
            get {
                return this.ParametrosCitaField;
            }
            set {
                this.ParametrosCitaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PeticionEmailId {
            get {
                return this.PeticionEmailIdField;
            }
            set {
                this.PeticionEmailIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TelefonoCallMe {
            get {
                return this.TelefonoCallMeField;
            }
            set {
                this.TelefonoCallMeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TipoAppLink {
            get {
                return this.TipoAppLinkField;
            }
            set {
                this.TipoAppLinkField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Url {
            get {
                return this.UrlField;
            }
            set {
                this.UrlField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AvisoClaustrofobiaDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class AvisoClaustrofobiaDto : object {
        
        private bool SeleccionCheckboxField;
        
        private string TextoBotonField;
        
        private string TextoCheckboxField;
        
        private string TextoDescripcionField;
        
        private string TituloField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SeleccionCheckbox {
            get {
                return this.SeleccionCheckboxField;
            }
            set {
                this.SeleccionCheckboxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TextoBoton {
            get {
                return this.TextoBotonField;
            }
            set {
                this.TextoBotonField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TextoCheckbox {
            get {
                return this.TextoCheckboxField;
            }
            set {
                this.TextoCheckboxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TextoDescripcion {
            get {
                return this.TextoDescripcionField;
            }
            set {
                this.TextoDescripcionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Titulo {
            get {
                return this.TituloField;
            }
            set {
                this.TituloField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PeticionDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class PeticionDto : object {
        
        private System.Nullable<int> CentroRealizaIdField;
        
        private System.Nullable<int> ColectivoIdField;
        
        private bool CubreContrasteRxField;
        
        private System.Nullable<int> EspecialidadIdField;
        
        private System.Nullable<int> GarantiaEstadoIdField;
        
        private System.Nullable<int> MedicoPeticionIdField;
        
        private string MensajeAutorizacionGarantiaField;
        
        private string NomActoField;
        
        private string NomCentroRealizaField;
        
        private string NomColectivoField;
        
        private string NomEspecialidadField;
        
        private string NomLadoField;
        
        private string NomPagadorField;
        
        private System.Nullable<int> PacienteCentroIdField;
        
        private System.Nullable<int> PacienteIdField;
        
        private System.Nullable<int> PagadorIdField;
        
        private int PeticionIdField;
        
        private System.Nullable<int> PlanPrecioCentroIdField;
        
        private System.Nullable<int> PlanPrecioIdField;
        
        private bool PosibleClaustrofobiaField;
        
        private System.Nullable<int> PrestacionIdField;
        
        private string TipoModalidadIdField;
        
        private string TituloPruebaField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CentroRealizaId {
            get {
                return this.CentroRealizaIdField;
            }
            set {
                this.CentroRealizaIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ColectivoId {
            get {
                return this.ColectivoIdField;
            }
            set {
                this.ColectivoIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CubreContrasteRx {
            get {
                return this.CubreContrasteRxField;
            }
            set {
                this.CubreContrasteRxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> EspecialidadId {
            get {
                return this.EspecialidadIdField;
            }
            set {
                this.EspecialidadIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> GarantiaEstadoId {
            get {
                return this.GarantiaEstadoIdField;
            }
            set {
                this.GarantiaEstadoIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> MedicoPeticionId {
            get {
                return this.MedicoPeticionIdField;
            }
            set {
                this.MedicoPeticionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MensajeAutorizacionGarantia {
            get {
                return this.MensajeAutorizacionGarantiaField;
            }
            set {
                this.MensajeAutorizacionGarantiaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomActo {
            get {
                return this.NomActoField;
            }
            set {
                this.NomActoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomCentroRealiza {
            get {
                return this.NomCentroRealizaField;
            }
            set {
                this.NomCentroRealizaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomColectivo {
            get {
                return this.NomColectivoField;
            }
            set {
                this.NomColectivoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomEspecialidad {
            get {
                return this.NomEspecialidadField;
            }
            set {
                this.NomEspecialidadField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomLado {
            get {
                return this.NomLadoField;
            }
            set {
                this.NomLadoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomPagador {
            get {
                return this.NomPagadorField;
            }
            set {
                this.NomPagadorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PacienteCentroId {
            get {
                return this.PacienteCentroIdField;
            }
            set {
                this.PacienteCentroIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PacienteId {
            get {
                return this.PacienteIdField;
            }
            set {
                this.PacienteIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PagadorId {
            get {
                return this.PagadorIdField;
            }
            set {
                this.PagadorIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PeticionId {
            get {
                return this.PeticionIdField;
            }
            set {
                this.PeticionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PlanPrecioCentroId {
            get {
                return this.PlanPrecioCentroIdField;
            }
            set {
                this.PlanPrecioCentroIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PlanPrecioId {
            get {
                return this.PlanPrecioIdField;
            }
            set {
                this.PlanPrecioIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PosibleClaustrofobia {
            get {
                return this.PosibleClaustrofobiaField;
            }
            set {
                this.PosibleClaustrofobiaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PrestacionId {
            get {
                return this.PrestacionIdField;
            }
            set {
                this.PrestacionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoModalidadId {
            get {
                return this.TipoModalidadIdField;
            }
            set {
                this.TipoModalidadIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TituloPrueba {
            get {
                return this.TituloPruebaField;
            }
            set {
                this.TituloPruebaField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CallMeDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class CallMeDto : object {
        
        private string Apellido1Field;
        
        private string Apellido2Field;
        
        private System.Nullable<int> CitaIdField;
        
        private bool CitaPeticionField;
        
        private System.Nullable<System.TimeSpan> DesdeHoraLlamadaField;
        
        private System.Nullable<System.TimeSpan> HastaHoraLlamadaField;
        
        private System.Nullable<int> IdiomaIdField;
        
        private bool NoPresentadoField;
        
        private string NombreField;
        
        private string ObservacionesField;
        
        private System.Nullable<int> PacienteCentroIdField;
        
        private System.Nullable<int> PacienteIdField;
        
        private System.Nullable<int> PeticionCitaCentroIdField;
        
        private System.Nullable<int> PeticionIdField;
        
        private string TelefonoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Apellido1 {
            get {
                return this.Apellido1Field;
            }
            set {
                this.Apellido1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Apellido2 {
            get {
                return this.Apellido2Field;
            }
            set {
                this.Apellido2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CitaId {
            get {
                return this.CitaIdField;
            }
            set {
                this.CitaIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CitaPeticion {
            get {
                return this.CitaPeticionField;
            }
            set {
                this.CitaPeticionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.TimeSpan> DesdeHoraLlamada {
            get {
                return this.DesdeHoraLlamadaField;
            }
            set {
                this.DesdeHoraLlamadaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.TimeSpan> HastaHoraLlamada {
            get {
                return this.HastaHoraLlamadaField;
            }
            set {
                this.HastaHoraLlamadaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdiomaId {
            get {
                return this.IdiomaIdField;
            }
            set {
                this.IdiomaIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NoPresentado {
            get {
                return this.NoPresentadoField;
            }
            set {
                this.NoPresentadoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Nombre {
            get {
                return this.NombreField;
            }
            set {
                this.NombreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Observaciones {
            get {
                return this.ObservacionesField;
            }
            set {
                this.ObservacionesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PacienteCentroId {
            get {
                return this.PacienteCentroIdField;
            }
            set {
                this.PacienteCentroIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PacienteId {
            get {
                return this.PacienteIdField;
            }
            set {
                this.PacienteIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PeticionCitaCentroId {
            get {
                return this.PeticionCitaCentroIdField;
            }
            set {
                this.PeticionCitaCentroIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PeticionId {
            get {
                return this.PeticionIdField;
            }
            set {
                this.PeticionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Telefono {
            get {
                return this.TelefonoField;
            }
            set {
                this.TelefonoField = value;
            }
        }
    }
}
