namespace DataContracts {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TipoDocumentoIdentificacionDto", Namespace="http://schemas.datacontract.org/2004/07/MobileApps.AccesoDatos.DTO")]
    public class TipoDocumentoIdentificacionDto {
        
        private string NomTipoDocumentoField;
        
        private int TipoDocumentoIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomTipoDocumento {
            get {
                return this.NomTipoDocumentoField;
            }
            set {
                this.NomTipoDocumentoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TipoDocumentoId {
            get {
                return this.TipoDocumentoIdField;
            }
            set {
                this.TipoDocumentoIdField = value;
            }
        }
    }
}
