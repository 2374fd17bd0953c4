using System.Collections.Generic;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using DataContracts;

namespace AppPacientes.Helpers
{
	/// <summary>
	/// Carries values between pages; nothing in this file reads or checks them.
	/// </summary>
	public class MedicacionParametros
	{
		public MedicacionModel Medicacion { get; set; }
		public bool IsDesayunoComidaCena { get; set; }
		public bool ActualizaRangoFechas { get; set; }
	}

	/// <summary>
	/// Plain data holder for an ambulance request and its status; it has no validation.
	/// </summary>
	public class PeticionAmbulancia
	{
		/// <summary>
		/// Indica el Id de la petición
		/// </summary>
		public int PeticionId { get; set; }

		/// <summary>
		/// Indica el Id del Centro
		/// </summary>
		public int CentroId { get; set; }

		/// <summary>
		/// Indica el nombre de la peticion
		/// </summary>
		public string NomTipoPeticion { get; set; }

		/// <summary>
		/// Indica la direccion del centro
		/// </summary>
		public string Direccion { get; set; }

		/// <summary>
		/// Indica el estado de la petición
		/// </summary>
		public int EstadoPeticionAmbulanciaId { get; set; }

		/// <summary>
		/// Indica el nombre del estado de la petición
		/// </summary>
		public string NomEstadoPeticion { get; set; }

		/// <summary>
		/// Indica la descripcion del estado de la petición
		/// </summary>
		public string DescripcionEstadoPeticion { get; set; }
	}

	/// <summary>
	/// Holds the selections built up across the appointment booking pages. Every property starts
	/// null, or default for the date, until a page sets it.
	/// </summary>
	public class CitaParametrosExtra
	{
		/// <summary>
		/// Variable que guarda los parámetros previamente seleccionados
		/// </summary>
		public CitaParametrosDto CitaParametros { get; set; }

		/// <summary>
		/// Variable que guarda los recursos disponibles para la cita
		/// </summary>
		public List<RecursoDto> RecursoLista { get; set; }

		/// <summary>
		/// Variable que guarda la fecha seleccionada
		/// </summary>
		public System.DateTime FechaSeleccionada { get; set; }

		/// <summary>
		/// Variable que tiene guardadas las horas reservadas por el usuario
		/// </summary>
		public ReservarHuecosDto HuecosReservados { get; set; }
	}
}
