namespace DataContracts {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CitaDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class CitaDto : object {
        private System.Nullable<int> CentroCitaIdField;
        
        private System.Nullable<int> CitaIdField;
        
        private bool EsFechaHoyField;
        
        private System.Nullable<int> EspecialidadIdField;
        
        private string FechaCitaField;
        
        private System.Nullable<System.DateTime> FechaHoraField;
        
        private bool HayRetrasoField;
        
        private string HoraCitaField;
        
        private string NomCentroField;
        
        private string NomEspecialidadField;
        
        private string NomMedicoField;
        
        private string NomPrestacionField;
        
        private DataContracts.PacienteDto PacienteField;
        
        private DataContracts.PagadorDto PagadorField;
        
        private System.Nullable<bool> PermitirRetrasoField;
        
        private System.Nullable<short> RetrasoField;
        
        private string TextoRetrasoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CentroCitaId {
            get {
                return this.CentroCitaIdField;
            }
            set {
                this.CentroCitaIdField = value;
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
        public bool EsFechaHoy {
            get {
                return this.EsFechaHoyField;
            }
            set {
                this.EsFechaHoyField = value;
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
        public string FechaCita {
            get {
                return this.FechaCitaField;
            }
            set {
                this.FechaCitaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaHora {
            get {
                return this.FechaHoraField;
            }
            set {
                this.FechaHoraField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HayRetraso {
            get {
                return this.HayRetrasoField;
            }
            set {
                this.HayRetrasoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HoraCita {
            get {
                return this.HoraCitaField;
            }
            set {
                this.HoraCitaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomCentro {
            get {
                return this.NomCentroField;
            }
            set {
                this.NomCentroField = value;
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
        public string NomMedico {
            get {
                return this.NomMedicoField;
            }
            set {
                this.NomMedicoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomPrestacion {
            get {
                return this.NomPrestacionField;
            }
            set {
                this.NomPrestacionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.PacienteDto Paciente {
            get {
                return this.PacienteField;
            }
            set {
                this.PacienteField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.PagadorDto Pagador {
            get {
                return this.PagadorField;
            }
            set {
                this.PagadorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> PermitirRetraso {
            get {
                return this.PermitirRetrasoField;
            }
            set {
                this.PermitirRetrasoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<short> Retraso {
            get {
                return this.RetrasoField;
            }
            set {
                this.RetrasoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TextoRetraso {
            get {
                return this.TextoRetrasoField;
            }
            set {
                this.TextoRetrasoField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PagadorDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class PagadorDto : object {
        
        private DataContracts.ColectivoDto ColectivoField;
        
        private bool ConcertadoField;
        
        private string NomPagadorField;
        
        private string NumeroTarjetaField;
        
        private int PagadorIdField;
        
        private int PlanPrecioCentroIdField;
        
        private int PlanPrecioIdField;
        
        private bool PorDefectoField;
        
        private bool RequiereColectivoField;
        
        private System.Nullable<int> SegmentoIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.ColectivoDto Colectivo {
            get {
                return this.ColectivoField;
            }
            set {
                this.ColectivoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Concertado {
            get {
                return this.ConcertadoField;
            }
            set {
                this.ConcertadoField = value;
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
        public string NumeroTarjeta {
            get {
                return this.NumeroTarjetaField;
            }
            set {
                this.NumeroTarjetaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PagadorId {
            get {
                return this.PagadorIdField;
            }
            set {
                this.PagadorIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PlanPrecioCentroId {
            get {
                return this.PlanPrecioCentroIdField;
            }
            set {
                this.PlanPrecioCentroIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PlanPrecioId {
            get {
                return this.PlanPrecioIdField;
            }
            set {
                this.PlanPrecioIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PorDefecto {
            get {
                return this.PorDefectoField;
            }
            set {
                this.PorDefectoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RequiereColectivo {
            get {
                return this.RequiereColectivoField;
            }
            set {
                this.RequiereColectivoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> SegmentoId {
            get {
                return this.SegmentoIdField;
            }
            set {
                this.SegmentoIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ColectivoDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class ColectivoDto : object {
        
        private int ColectivoIdField;
        
        private string NomColectivoField;
        
        private string NomColectivoWebField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ColectivoId {
            get {
                return this.ColectivoIdField;
            }
            set {
                this.ColectivoIdField = value;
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
        public string NomColectivoWeb {
            get {
                return this.NomColectivoWebField;
            }
            set {
                this.NomColectivoWebField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CitaParametrosDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class CitaParametrosDto : object {
        
        private DataContracts.CentroDto CentroField;
        
        private System.Nullable<int> CitaIdField;
        
        private DataContracts.CondicionDto CondicionField;
        
        private bool EsEdicionCitaField;
        
        private DataContracts.EspecialidadDto EspecialidadField;
        
        private System.Nullable<System.DateTime> FechaHoraProximoHuecoField;
        
        private System.DateTime FechaHuecosDesdeField;
        
        private System.DateTime FechaHuecosHastaField;
        
        private System.TimeSpan HoraDesdeField;
        
        private System.TimeSpan HoraHastaField;
        
        private DataContracts.HuecoCitaDto HuecoCitaField;
        
        private DataContracts.HuecoCitaDto[] HuecosLibresField;
        
        private DataContracts.PacienteDto PacienteField;
        
        private int PacienteCentroIdField;
        
        private int PacienteIdField;
        
        private DataContracts.PagadorDto PagadorField;
        
        private DataContracts.PeticionDto PeticionField;
        
        private DataContracts.PeticionDto[] PeticionesCitaField;
        
        private bool PruebasAgrupadasField;
        
        private DataContracts.RecursoDto RecursoField;
        
        private DataContracts.ReferenciaEmailDto ReferenciaEmailField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.CentroDto Centro {
            get {
                return this.CentroField;
            }
            set {
                this.CentroField = value;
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
        public DataContracts.CondicionDto Condicion {
            get {
                return this.CondicionField;
            }
            set {
                this.CondicionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EsEdicionCita {
            get {
                return this.EsEdicionCitaField;
            }
            set {
                this.EsEdicionCitaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.EspecialidadDto Especialidad {
            get {
                return this.EspecialidadField;
            }
            set {
                this.EspecialidadField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaHoraProximoHueco {
            get {
                return this.FechaHoraProximoHuecoField;
            }
            set {
                this.FechaHoraProximoHuecoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime FechaHuecosDesde {
            get {
                return this.FechaHuecosDesdeField;
            }
            set {
                this.FechaHuecosDesdeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime FechaHuecosHasta {
            get {
                return this.FechaHuecosHastaField;
            }
            set {
                this.FechaHuecosHastaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.TimeSpan HoraDesde {
            get {
                return this.HoraDesdeField;
            }
            set {
                this.HoraDesdeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.TimeSpan HoraHasta {
            get {
                return this.HoraHastaField;
            }
            set {
                this.HoraHastaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.HuecoCitaDto HuecoCita {
            get {
                return this.HuecoCitaField;
            }
            set {
                this.HuecoCitaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.HuecoCitaDto[] HuecosLibres {
            get {
                return this.HuecosLibresField;
            }
            set {
                this.HuecosLibresField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.PacienteDto Paciente {
            get {
                return this.PacienteField;
            }
            set {
                this.PacienteField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PacienteCentroId {
            get {
                return this.PacienteCentroIdField;
            }
            set {
                this.PacienteCentroIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PacienteId {
            get {
                return this.PacienteIdField;
            }
            set {
                this.PacienteIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.PagadorDto Pagador {
            get {
                return this.PagadorField;
            }
            set {
                this.PagadorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.PeticionDto Peticion {
            get {
                return this.PeticionField;
            }
            set {
                this.PeticionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.PeticionDto[] PeticionesCita {
            get {
                return this.PeticionesCitaField;
            }
            set {
                this.PeticionesCitaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PruebasAgrupadas {
            get {
                return this.PruebasAgrupadasField;
            }
            set {
                this.PruebasAgrupadasField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.RecursoDto Recurso {
            get {
                return this.RecursoField;
            }
            set {
                this.RecursoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.ReferenciaEmailDto ReferenciaEmail {
            get {
                return this.ReferenciaEmailField;
            }
            set {
                this.ReferenciaEmailField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CentroDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class CentroDto : object {
        
        private System.Nullable<int> CentroConexionIdField;
        
        private int CentroIdField;
        
        private System.Nullable<int> CentroPadreIdField;
        
        private string DireccionField;
        
        private bool ExcluirWebField;
        
        private string NomCentroField;
        
        private string TelefonoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CentroConexionId {
            get {
                return this.CentroConexionIdField;
            }
            set {
                this.CentroConexionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CentroId {
            get {
                return this.CentroIdField;
            }
            set {
                this.CentroIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CentroPadreId {
            get {
                return this.CentroPadreIdField;
            }
            set {
                this.CentroPadreIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Direccion {
            get {
                return this.DireccionField;
            }
            set {
                this.DireccionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExcluirWeb {
            get {
                return this.ExcluirWebField;
            }
            set {
                this.ExcluirWebField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomCentro {
            get {
                return this.NomCentroField;
            }
            set {
                this.NomCentroField = value;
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CondicionDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class CondicionDto : object {
        
        private int RecursoTipoConsultaAtiendeIdField;
        
        private string TextoOpcionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RecursoTipoConsultaAtiendeId {
            get {
                return this.RecursoTipoConsultaAtiendeIdField;
            }
            set {
                this.RecursoTipoConsultaAtiendeIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TextoOpcion {
            get {
                return this.TextoOpcionField;
            }
            set {
                this.TextoOpcionField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EspecialidadDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class EspecialidadDto : object {
        
        private System.Nullable<int> CentroBdIdField;
        
        private System.Nullable<int> CentroIdField;
        
        private int EspecialidadIdField;
        
        private string NomEspecialidadField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CentroBdId {
            get {
                return this.CentroBdIdField;
            }
            set {
                this.CentroBdIdField = value;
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
        public int EspecialidadId {
            get {
                return this.EspecialidadIdField;
            }
            set {
                this.EspecialidadIdField = value;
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
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HuecoCitaDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class HuecoCitaDto : object {
        
        private int DuracionField;
        
        private System.DateTime FechaField;
        
        private System.TimeSpan HoraField;
        
        private int HuecoIdField;
        
        private int PrestacionIdField;
        
        private DataContracts.RecursoDto RecursoField;
        
        private int RecursoIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Duracion {
            get {
                return this.DuracionField;
            }
            set {
                this.DuracionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Fecha {
            get {
                return this.FechaField;
            }
            set {
                this.FechaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.TimeSpan Hora {
            get {
                return this.HoraField;
            }
            set {
                this.HoraField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int HuecoId {
            get {
                return this.HuecoIdField;
            }
            set {
                this.HuecoIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PrestacionId {
            get {
                return this.PrestacionIdField;
            }
            set {
                this.PrestacionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.RecursoDto Recurso {
            get {
                return this.RecursoField;
            }
            set {
                this.RecursoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RecursoId {
            get {
                return this.RecursoIdField;
            }
            set {
                this.RecursoIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RecursoDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class RecursoDto : object {
        
        private string NomRecursoField;
        
        private int RecursoIdField;
        
        private int RecursoTipoConsultaAtiendeIdField;
        
        private string TextoCondicionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomRecurso {
            get {
                return this.NomRecursoField;
            }
            set {
                this.NomRecursoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RecursoId {
            get {
                return this.RecursoIdField;
            }
            set {
                this.RecursoIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RecursoTipoConsultaAtiendeId {
            get {
                return this.RecursoTipoConsultaAtiendeIdField;
            }
            set {
                this.RecursoTipoConsultaAtiendeIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TextoCondicion {
            get {
                return this.TextoCondicionField;
            }
            set {
                this.TextoCondicionField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReferenciaEmailDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class ReferenciaEmailDto : object {
        
        private System.Nullable<int> CentroReferenciaEmailIdField;
        
        private string DatosField;
        
        private string ReferenciaEmailIdField;
        
        private int TipoReferenciaEmailIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CentroReferenciaEmailId {
            get {
                return this.CentroReferenciaEmailIdField;
            }
            set {
                this.CentroReferenciaEmailIdField = value;
            }
        }
        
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
        public string ReferenciaEmailId {
            get {
                return this.ReferenciaEmailIdField;
            }
            set {
                this.ReferenciaEmailIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TipoReferenciaEmailId {
            get {
                return this.TipoReferenciaEmailIdField;
            }
            set {
                this.TipoReferenciaEmailIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ComunDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class ComunDto : object {
        
        private DataContracts.CentroDto CentroField;
        
        private DataContracts.PacienteDto PacienteField;
        
        private DataContracts.PagadorDto PagadorField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.CentroDto Centro {
            get {
                return this.CentroField;
            }
            set {
                this.CentroField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.PacienteDto Paciente {
            get {
                return this.PacienteField;
            }
            set {
                this.PacienteField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.PagadorDto Pagador {
            get {
                return this.PagadorField;
            }
            set {
                this.PagadorField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DispositivoDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class DispositivoDto : object {
        
        private int BuildField;
        
        private int CentroIdField;
        
        private string DeviceManufacturerField;
        
        private string DeviceModelField;
        
        private string DispositivoIdField;
        
        private System.DateTime FechaInstalacionField;
        
        private string InformacionAdicionalField;
        
        private string NombreField;
        
        private string ResolucionField;
        
        private int TipoSistemaOperativoField;
        
        private string VersionSistemaOperativoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Build {
            get {
                return this.BuildField;
            }
            set {
                this.BuildField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CentroId {
            get {
                return this.CentroIdField;
            }
            set {
                this.CentroIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeviceManufacturer {
            get {
                return this.DeviceManufacturerField;
            }
            set {
                this.DeviceManufacturerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeviceModel {
            get {
                return this.DeviceModelField;
            }
            set {
                this.DeviceModelField = value;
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
        public System.DateTime FechaInstalacion {
            get {
                return this.FechaInstalacionField;
            }
            set {
                this.FechaInstalacionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InformacionAdicional {
            get {
                return this.InformacionAdicionalField;
            }
            set {
                this.InformacionAdicionalField = value;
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
        public string Resolucion {
            get {
                return this.ResolucionField;
            }
            set {
                this.ResolucionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TipoSistemaOperativo {
            get {
                return this.TipoSistemaOperativoField;
            }
            set {
                this.TipoSistemaOperativoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VersionSistemaOperativo {
            get {
                return this.VersionSistemaOperativoField;
            }
            set {
                this.VersionSistemaOperativoField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentoDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class DocumentoDto : object {
        
        private int CentroIdField;
        
        private string ExtensionField;
        
        private System.Nullable<System.DateTime> FechaField;
        
        private string IconoField;
        
        private System.Nullable<int> IdField;
        
        private DataContracts.InformeInfoDto InformeInfoField;
        
        private string NombreField;
        
        private string NombreTipoDocumentoField;
        
        private System.Nullable<int> TipoDocumentoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CentroId {
            get {
                return this.CentroIdField;
            }
            set {
                this.CentroIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Extension {
            get {
                return this.ExtensionField;
            }
            set {
                this.ExtensionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Fecha {
            get {
                return this.FechaField;
            }
            set {
                this.FechaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Icono {
            get {
                return this.IconoField;
            }
            set {
                this.IconoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataContracts.InformeInfoDto InformeInfo {
            get {
                return this.InformeInfoField;
            }
            set {
                this.InformeInfoField = value;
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
        public string NombreTipoDocumento {
            get {
                return this.NombreTipoDocumentoField;
            }
            set {
                this.NombreTipoDocumentoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> TipoDocumento {
            get {
                return this.TipoDocumentoField;
            }
            set {
                this.TipoDocumentoField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="InformeInfoDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public partial class InformeInfoDto : object {
        
        private System.Nullable<int> IndiceCentroIdField;
        
        private System.Nullable<int> IndiceIdField;
        
        private string NomEspecialidadField;
        
        private System.Nullable<int> PadreIdField;
        
        private System.Nullable<int> TipoInformeIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IndiceCentroId {
            get {
                return this.IndiceCentroIdField;
            }
            set {
                this.IndiceCentroIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IndiceId {
            get {
                return this.IndiceIdField;
            }
            set {
                this.IndiceIdField = value;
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
        public System.Nullable<int> PadreId {
            get {
                return this.PadreIdField;
            }
            set {
                this.PadreIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> TipoInformeId {
            get {
                return this.TipoInformeIdField;
            }
            set {
                this.TipoInformeIdField = value;
            }
        }
    }
}
