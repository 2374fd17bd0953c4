namespace DataContracts {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="InformacionContactoDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public class InformacionContactoDto {
        
        private int DiaFinCallCenterField;
        
        private int DiaInicioCallCenterField;
        
        private int DiasContactoField;
        
        private string EmailField;
        
        private string HoraFinCallCenterField;
        
        private string HoraInicioCallCenterField;
        
        private string TelefonoField;
        
        private string UrlContactoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DiaFinCallCenter {
            get {
                return this.DiaFinCallCenterField;
            }
            set {
                this.DiaFinCallCenterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DiaInicioCallCenter {
            get {
                return this.DiaInicioCallCenterField;
            }
            set {
                this.DiaInicioCallCenterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DiasContacto {
            get {
                return this.DiasContactoField;
            }
            set {
                this.DiasContactoField = value;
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
        public string HoraFinCallCenter {
            get {
                return this.HoraFinCallCenterField;
            }
            set {
                this.HoraFinCallCenterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HoraInicioCallCenter {
            get {
                return this.HoraInicioCallCenterField;
            }
            set {
                this.HoraInicioCallCenterField = value;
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
        public string UrlContacto {
            get {
                return this.UrlContactoField;
            }
            set {
                this.UrlContactoField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MensajeIdiomaDTO", Namespace="http://schemas.datacontract.org/2004/07/GH.Generico.DTO.Mensaje")]
    public class MensajeIdiomaDTO {
        
        private int AmbitoIdField;
        
        private int IdiomaIdField;
        
        private string MensajeIdiomaIdField;
        
        private string TextoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AmbitoId {
            get {
                return this.AmbitoIdField;
            }
            set {
                this.AmbitoIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdiomaId {
            get {
                return this.IdiomaIdField;
            }
            set {
                this.IdiomaIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MensajeIdiomaId {
            get {
                return this.MensajeIdiomaIdField;
            }
            set {
                this.MensajeIdiomaIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Texto {
            get {
                return this.TextoField;
            }
            set {
                this.TextoField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="NotificacionPushDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public class NotificacionPushDto {
        
        private System.Nullable<int> CentroIdField;
        
        private System.Nullable<System.DateTime> FechaProcesadaDispositivoField;
        
        private string MensajeProcesadaDispositivoField;
        
        private bool MostrarNotificacionField;
        
        private System.Nullable<long> NotificacionPushIdField;
        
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
        public System.Nullable<System.DateTime> FechaProcesadaDispositivo {
            get {
                return this.FechaProcesadaDispositivoField;
            }
            set {
                this.FechaProcesadaDispositivoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MensajeProcesadaDispositivo {
            get {
                return this.MensajeProcesadaDispositivoField;
            }
            set {
                this.MensajeProcesadaDispositivoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MostrarNotificacion {
            get {
                return this.MostrarNotificacionField;
            }
            set {
                this.MostrarNotificacionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<long> NotificacionPushId {
            get {
                return this.NotificacionPushIdField;
            }
            set {
                this.NotificacionPushIdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ActualizarIdiomaDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public class ActualizarIdiomaDto {
        
        private string DispositivoIdField;
        
        private string IdiomaISOField;
        
        private int[] ListaCentrosBDField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DispositivoId {
            get {
                return this.DispositivoIdField;
            }
            set {
                this.DispositivoIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IdiomaISO {
            get {
                return this.IdiomaISOField;
            }
            set {
                this.IdiomaISOField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int[] ListaCentrosBD {
            get {
                return this.ListaCentrosBDField;
            }
            set {
                this.ListaCentrosBDField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PeticionAppDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public class PeticionAppDto {
        
        private string DatosField;
        
        private string DispositivoIdField;
        
        private bool EsPublicoField;
        
        private string IdiomaField;
        
        private string MetodoField;
        
        private string PasswordServicioField;
        
        private bool RedirectField;
        
        private string ServicioField;
        
        private string UsuarioServicioField;
        
        private int VersionAppField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Datos {
            get {
                return this.DatosField;
            }
            set {
                this.DatosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DispositivoId {
            get {
                return this.DispositivoIdField;
            }
            set {
                this.DispositivoIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EsPublico {
            get {
                return this.EsPublicoField;
            }
            set {
                this.EsPublicoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Idioma {
            get {
                return this.IdiomaField;
            }
            set {
                this.IdiomaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Metodo {
            get {
                return this.MetodoField;
            }
            set {
                this.MetodoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PasswordServicio {
            get {
                return this.PasswordServicioField;
            }
            set {
                this.PasswordServicioField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Redirect {
            get {
                return this.RedirectField;
            }
            set {
                this.RedirectField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Servicio {
            get {
                return this.ServicioField;
            }
            set {
                this.ServicioField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UsuarioServicio {
            get {
                return this.UsuarioServicioField;
            }
            set {
                this.UsuarioServicioField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VersionApp {
            get {
                return this.VersionAppField;
            }
            set {
                this.VersionAppField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PushTokenDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public class PushTokenDto {
        
        private int[] CentrosBdField;
        
        private string TokenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int[] CentrosBd {
            get {
                return this.CentrosBdField;
            }
            set {
                this.CentrosBdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Token {
            get {
                return this.TokenField;
            }
            set {
                this.TokenField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReservarHuecosDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public class ReservarHuecosDto {
        
        private int CentroBDIdField;
        
        private HuecoCitaDto[] ListaHuecosField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CentroBDId {
            get {
                return this.CentroBDIdField;
            }
            set {
                this.CentroBDIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public HuecoCitaDto[] ListaHuecos {
            get {
                return this.ListaHuecosField;
            }
            set {
                this.ListaHuecosField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SalaEsperaDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public class SalaEsperaDto {
        
        private CitaEsperaDto[] ListaCitasEsperaField;
        
        private PacienteDto[] ListaPacientesAppField;
        
        private bool MostrarBotonRefrescarField;
        
        private string UltimoTurnoRecibidoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CitaEsperaDto[] ListaCitasEspera {
            get {
                return this.ListaCitasEsperaField;
            }
            set {
                this.ListaCitasEsperaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PacienteDto[] ListaPacientesApp {
            get {
                return this.ListaPacientesAppField;
            }
            set {
                this.ListaPacientesAppField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MostrarBotonRefrescar {
            get {
                return this.MostrarBotonRefrescarField;
            }
            set {
                this.MostrarBotonRefrescarField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UltimoTurnoRecibido {
            get {
                return this.UltimoTurnoRecibidoField;
            }
            set {
                this.UltimoTurnoRecibidoField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CitaEsperaDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public class CitaEsperaDto {
        
        private bool ActivoField;
        
        private string ConsultaField;
        
        private string EpisodioIdField;
        
        private string EspecialidadField;
        
        private string EspecialistaField;
        
        private System.Nullable<System.DateTime> FechaCaducidadField;
        
        private string FechaCitaField;
        
        private string MensajeTurnoField;
        
        private System.Nullable<int> PacienteIdField;
        
        private string PacienteNombreField;
        
        private string RefCitaField;
        
        private System.Nullable<System.DateTime> TimestampField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Activo {
            get {
                return this.ActivoField;
            }
            set {
                this.ActivoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Consulta {
            get {
                return this.ConsultaField;
            }
            set {
                this.ConsultaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EpisodioId {
            get {
                return this.EpisodioIdField;
            }
            set {
                this.EpisodioIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Especialidad {
            get {
                return this.EspecialidadField;
            }
            set {
                this.EspecialidadField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Especialista {
            get {
                return this.EspecialistaField;
            }
            set {
                this.EspecialistaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaCaducidad {
            get {
                return this.FechaCaducidadField;
            }
            set {
                this.FechaCaducidadField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FechaCita {
            get {
                return this.FechaCitaField;
            }
            set {
                this.FechaCitaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MensajeTurno {
            get {
                return this.MensajeTurnoField;
            }
            set {
                this.MensajeTurnoField = value;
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
        public string PacienteNombre {
            get {
                return this.PacienteNombreField;
            }
            set {
                this.PacienteNombreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RefCita {
            get {
                return this.RefCitaField;
            }
            set {
                this.RefCitaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Timestamp {
            get {
                return this.TimestampField;
            }
            set {
                this.TimestampField = value;
            }
        }
    }
}
