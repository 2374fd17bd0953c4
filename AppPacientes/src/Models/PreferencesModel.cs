/*
 * Gathers the app's stored preferences and device state, such as language, licence acceptance,
 * surveys, permission states, contact data and device details. The constructor sets every default,
 * including a starting contact record and device record, so a new instance can be used before any
 * saved values are loaded onto it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DataContracts;
using AppPacientes.Helpers;
using AppPacientes.Models.Enums;

namespace AppPacientes.Models
{
    public class PreferencesModel
    {
        /// <summary>
        /// Inicialización de los valores por defecto de las preferencias
        /// </summary>
        public PreferencesModel()
        {
            // No language is chosen by default, so code reading IdiomaSelector must handle null
            // until one is selected.
            IdiomaSelector = null;
            LicenciaAceptada = false;
            FechaPrimeraInstalacion = null;
            FechaActualizacion = null;
            // Surveys are received unless the user turns this off.
            RecibirEncuestas = true;
            Token = string.Empty;
            Telefono = string.Empty;
            NuevoUsuario = false;
            // The lists start empty rather than null, so they can be added to and iterated at
            // once.
            Encuestas = new List<EncuestaModel>();
            ListaAltasCorrectas = new List<AltaPacienteDTO>();
            CitasSinAlertas = new List<string>();
            FirstTimeAskingPermission = true;

            // Permission states are stored as the text name of the PermisoEstado value, so reading
            // them back means parsing that name, and renaming an enum member changes what is
            // stored.
            var unknownPermission = PermisoEstado.Unknown.ToString();
            PermissionStatus_Storage = unknownPermission;
            PermissionStatus_Sms = unknownPermission;
            PermissionStatus_Location = unknownPermission;
            PermissionStatus_Calendar = unknownPermission;
            PermissionStatus_PushNotification = unknownPermission;

            // Starting contact data for the call center, used until other contact information
            // replaces it.
            ContactoInfo = new InformacionContactoDto
            {
                Telefono = "900000000",
                Email = "info@hospital.example",
                UrlContacto = "https://contacto.hospital.example/",
                DiasContacto = int.Parse("1111100", NumberStyles.Integer, Helpers.Culture.CurrentCulture),
                DiaInicioCallCenter = 1,
                DiaFinCallCenter = 5,
                HoraInicioCallCenter = "08:00",
                HoraFinCallCenter = "20:00"
            };

            // Starting device record; the identifier stays null and the install date is
            // DateTime.MinValue until real device data is filled in.
            DispositivoInformacion = new DispositivoDto
            {
                DispositivoId = null,
                CentroId = 4,
                Build = 0,
                FechaInstalacion = DateTime.MinValue,
                TipoSistemaOperativo = 0,
                Resolucion = null,
                VersionSistemaOperativo = null,
                DeviceModel = "Desconocida",
                DeviceManufacturer = null
            };

            EstadoValidacionSMS = new ValidacionSmsModel();
        }

        /// <summary>
        /// Not set in the constructor, so it starts as null, and DispositivoSeHaActualizado starts
        /// as false.
        /// </summary>
        public DateTime? Timestamp { get; set; }
        public IdiomaModel IdiomaSelector { get; set; }
        public bool LicenciaAceptada { get; set; }
        public DateTime? FechaPrimeraInstalacion { get; set; }
        public DateTime? FechaActualizacion { get; set; }
        public bool DispositivoSeHaActualizado { get; set; }
        public DateTime? FechaUltimaActualizacionDispositivo { get; set; }
        public bool RecibirEncuestas { get; set; }
        public string Token { get; set; }
        public string Telefono { get; set; }
        public bool NuevoUsuario { get; set; }
        public List<EncuestaModel> Encuestas { get; set; }
        public List<AltaPacienteDTO> ListaAltasCorrectas { get; set; }

        /// <summary>
        /// Lista con las citas de las que ya se ha mostrado el popup alertando de la anulación
        /// </summary>
        public List<string> CitasSinAlertas { get; set; }

        /// <summary>
        /// Modelo local con la información del estado de validación del número telefónico
        /// </summary>
        public ValidacionSmsModel EstadoValidacionSMS { get; set; }

        #region Permisos del Dispositivo

        /// <summary>
        /// Starts as true in the constructor.
        /// </summary>
        public bool FirstTimeAskingPermission { get; set; }

        public string PermissionStatus_Storage { get; set; }
        public string PermissionStatus_Sms { get; set; }
        public string PermissionStatus_Location { get; set; }
        public string PermissionStatus_Calendar { get; set; }
        public string PermissionStatus_PushNotification { get; set; }

        #endregion

        #region Nuevas propiedades desde el lanzamiento de la aplicación v2 en producción (11/02/2020)

        /// <summary>
        /// Holds the data to access the call center
        /// </summary>
        public InformacionContactoDto ContactoInfo { get; set; }

        public DispositivoDto DispositivoInformacion { get; set; }

        #endregion

        /// <summary>
        /// Only the language, licence and the two date fields are printed; tokens, phone and the
        /// other fields are left out.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(IdiomaSelector)}: {IdiomaSelector}, {nameof(LicenciaAceptada)}: {LicenciaAceptada}, {nameof(FechaPrimeraInstalacion)}: {FechaPrimeraInstalacion}, {nameof(FechaActualizacion)}: {FechaActualizacion}";
        }
    }
}
