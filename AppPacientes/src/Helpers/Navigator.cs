using AppPacientes.CustomRenderers;
using AppPacientes.Models.Enums;
using AppPacientes.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppPacientes.Debug;
using AppPacientes.Locale;
using AppPacientes.Models;
using AppPacientes.Resources.Constantes;
using DataContracts;

namespace AppPacientes.Helpers
{
	public class Navigator
	{
		public static Page GetCurrentPage()
		{
			Page selectPage = null;
			try
			{
				if (Application.Current.MainPage != null)
				{
					var navStack = Application.Current.MainPage.Navigation.NavigationStack;
					// Returns null when the top page is not an ExtendedContentPage. An empty stack
					// throws here and is logged, and null is returned.
					selectPage = navStack[navStack.Count - 1] as ExtendedContentPage;
				}
			}
			catch (Exception ex)
			{
				Logger.LogDebug("Excepción en GetCurrentPage.", ex, nameof(GetCurrentPage));
			}

			return selectPage;
		}

		public static Pagina GetCurrentPageType()
		{
			ExtendedContentPage selectPage = null;
			try
			{
				if (Application.Current.MainPage != null)
				{
					selectPage = GetCurrentPage() as ExtendedContentPage;
				}
			}
			catch (Exception ex)
			{
				Logger.LogDebug("Excepción en GetCurrentPageType.", ex, nameof(GetCurrentPageType));
			}

			return selectPage != null ? selectPage.TipoPagina : Pagina.None;
		}

		/// <summary>
		/// Returns the index of the first matching page counting from the bottom of the stack, or
		/// -1. A page that is not an ExtendedContentPage throws inside the loop, which ends the
		/// search with -1.
		/// </summary>
		private int BuscarPagina(Pagina tipo)
		{
			int idx = -1;
			try
			{
				var navStack = Application.Current.MainPage.Navigation.NavigationStack;
				for (int i = 0; i < navStack.Count; i++)
				{
					ExtendedContentPage page = navStack[i] as ExtendedContentPage;
					if (page.TipoPagina != Pagina.None && page.TipoPagina == tipo)
					{
						idx = i;
						break;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.LogDebug(string.Format("Excepción en {0}({1}).", nameof(BuscarPagina), tipo), ex, nameof(BuscarPagina));
			}

			return idx;
		}

		/// <summary>
		/// If an SMS check was started, the server is asked whether that number is now verified and
		/// the confirmation is saved. Verification then depends only on a non-blank saved phone
		/// number.
		/// </summary>
		private async Task<bool> CheckPhoneValidated()
		{
			if (PreferencesManager.Preferences.EstadoValidacionSMS.IsValidacionIniciada)
			{
				if ((await AppManager.Instance.ServiceManager.EstaTelefonoValidado(PreferencesManager.Preferences.EstadoValidacionSMS.Telefono).ConfigureAwait(false)).Estado)
				{
					await PreferencesManager.ConfirmarValidacionTelefono().ConfigureAwait(false);
				}
			}

			bool validado = !string.IsNullOrWhiteSpace(PreferencesManager.Preferences.Telefono);
			if (!validado)
			{
				await UIManager.DisplayAlert(AppResources.TelefonoNoValidado, "", "Ok", "").ConfigureAwait(true);
			}

			return validado;
		}

		public static void ShowModalPage(ModalPage page)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				Application.Current.MainPage.Navigation.ShowPopup(page);
			});
		}

		public void GoToPageWithDelay(Pagina tipoPagina, bool isRoot = false, bool finishCurrent = false, int delay = 20)
		{
			// Returning false from the callback makes the timer fire only once. The navigation
			// then runs on a thread-pool task.
			Device.StartTimer(TimeSpan.FromMilliseconds(delay), () =>
			{
				_ = Task.Run(async () =>
				{
					await GoToPage(tipoPagina, isRoot, finishCurrent).ConfigureAwait(true);
				});

				return false;
			});
		}

		/// <summary>
		/// Vuelve al menú principal desde cualquier otra página.
		/// </summary>
		public static async Task GoHome()
		{
			await AppManager.Instance.Navigator.GoToPage(Pagina.MenuPrincipal);
		}

		/// <summary>
		/// Navega a la página especificada en tipoPagina
		/// </summary>
		/// <param name="tipoPagina">El enum que representa la página a mostrar.</param>
		/// <param name="isRoot">Inicializa la nueva página del stack como raíz y borra el resto del stack de navegación.</param>
		/// <param name="finishCurrent">Quita la pagina actual.</param>
		public async Task GoToPage(Pagina tipoPagina, bool isRoot = false, bool finishCurrent = false)
		{
			DebugInfo.AddStep($"tipoPagina: {tipoPagina}, isRoot: {isRoot}, finishCurrent: {finishCurrent}", nameof(GoToPage));
			Page newPage = null;

			var stack = Application.Current?.MainPage?.Navigation?.NavigationStack;

			try
			{
				// Inicializar MainPage en caso de que sea null. La app no está inicializada.
				if (Application.Current.MainPage == null)
				{
					Application.Current.MainPage = new NavigationPage();
					stack = Application.Current.MainPage.Navigation.NavigationStack;
				}

				// Comprobamos si el usuario está logado.
				// Si no lo está, lo mandamos a hacer login o a la lista de usuario para seleccionar uno, dependiendo
				//	de si ya tenemos información de usuarios almacenada en la app.
				if (GestorUsuarios.UsuarioLogado == null)
				{
					// Si la página a la que queremos ir está en la lista que se tiene en cuenta, no vamos a la de login.

					if (!ParametroPagina.PaginasSinLogin.Any(t => t == tipoPagina))
					{
						// The requested page is saved before tipoPagina is overwritten, so the
						// login flow can go on to it later.
						Extras.Login_PaginaRedireccion = tipoPagina;
						Extras.Login_MostrarMensajeLogin = true;

						// Users already stored in the app are sent to the user list to pick one.
						// Only with no stored user do they go straight to Login.
						if (GestorUsuarios.Usuarios.Count > 0)
						{
							tipoPagina = Pagina.GestionUsuarios;
						}
						else
						{
							tipoPagina = Pagina.Login;
						}
					}
				}

				// Comes after the login redirect, so the same-page check compares against the page
				// actually opened: a signed-out user asking for a protected page is compared as
				// Login or GestionUsuarios.
				var expage = stack.LastOrDefault() as ExtendedContentPage;
				if (expage != null)
				{
					// Dejamos de hacer la navegación si estamos yendo a la misma página que estamos ahora
					// de esta forma, si la navegación se origina desde una notificación, no nos redirige
					if (expage.TipoPagina != Pagina.None && tipoPagina == expage.TipoPagina) return;
				}

				// If the target page is already deeper in the stack, the app returns to it instead
				// of pushing a second copy. That way each page type appears at most once.
				if (BuscarPagina(tipoPagina) >= 0)
				{
					await GoBackToPage(tipoPagina);
					return;
				}

				switch (tipoPagina)
				{
					// Si la pagina es TerminosDeUso, estamos en el primer inicio de la aplicación, asique lo tratamos como root.
					case Pagina.TerminosDeUso:
						isRoot = true;

						newPage = new TerminosUsoPage();
						break;

					case Pagina.ValidacionSMS:
						newPage = new ValidacionSMSPage();
						break;

					case Pagina.GestionUsuarios:

						if (GestorUsuarios.Usuarios.Any())
						{
							newPage = new GestionUsuariosPage();
						}
						else
						{
							tipoPagina = Pagina.Login;
							newPage = new LoginPage();
						}
						break;

					case Pagina.Login:
						newPage = new LoginPage();
						break;

					case Pagina.LoginRecordarClave:
						newPage = new LoginRecordarPage();
						break;

					case Pagina.ModificarPassword:
						newPage = new ModificarPasswordPage();
						break;

					case Pagina.LoginAltaUsuario:
						newPage = new LoginAltaUsuarioPage();
						break;

					case Pagina.SalaDeEspera:
						newPage = new SalaDeEspera();
						break;

					case Pagina.PedirAmbulancia:

						// ConfigureAwait(false) can move the rest of GoToPage off the UI thread.
						// Page creation continues there, and only the push below is sent back to
						// the main thread.
						bool validado = await CheckPhoneValidated().ConfigureAwait(false);
						if (!validado)
						{
							tipoPagina = Pagina.ValidacionSMS;
							newPage = new ValidacionSMSPage();
						}
						else
						{
							newPage = new PedirAmbulanciaPage();
						}
						break;

					case Pagina.PedirAmbulanciaEstado:
						newPage = new PedirAmbulanciaEstadoPage();
						break;

					case Pagina.ListaCentrosTelefonos:
						newPage = new ListaCentrosUrgenciasPage();
						break;

					case Pagina.CitasNoLogin:
						newPage = new CitasNoLoginPage();
						break;

					case Pagina.CitasParametros:
						newPage = new CitasParametrosPage();
						break;

					case Pagina.CitasMisCitas:
						newPage = new MisCitasPage();
						break;

					case Pagina.CitasPedirCitaCalendario:
						newPage = new CitasPedirCitaCalendarioPage();
						break;

					case Pagina.CitasPedirCitaHoras:
						newPage = new CitasPedirCitaHorasPage();
						break;

					case Pagina.CitasDetalleCita:
						newPage = new CitasDetalleCitaPage();
						break;

					case Pagina.EdicionCita:
						newPage = new EdicionCitaPage();
						break;

					case Pagina.CitasPruebaAutorizacion:
						newPage = new CitasPruebaAutorizacionPage();
						break;

					case Pagina.MiMedicacion:
						newPage = new MiMedicacionPage();
						break;

					case Pagina.MiMedicacionHoras:
						newPage = new MiMedicacionHorasPage();
						break;

					case Pagina.MiMedicacionTomas:
						newPage = new MiMedicacionTomasPage();
						break;

					case Pagina.MiHistorial:
						newPage = new MiHistorialPage();
						break;

					case Pagina.MisDocumentos:
						newPage = new MisDocumentosPage();
						break;

					case Pagina.Contacto:
						newPage = new ContactoPage();
						break;

					case Pagina.Configuracion:
						newPage = new ConfiguracionPage();
						break;

					case Pagina.InformacionLicencia:
						Extras.PaginaInformacion = tipoPagina;
						newPage = new InformacionPage();
						break;

					case Pagina.NavegadorWeb:
						newPage = new NavegadorWebPage();
						break;

					case Pagina.DebugTest:
						newPage = new DebugTestPage();
						break;

					// Any page type without its own case, including MenuPrincipal and None, opens
					// the main menu as root and clears the back stack.
					default:
						isRoot = true;
						newPage = new MenuPrincipalPage();
						break;
				}
			}
			catch (Exception ex)
			{
				Logger.LogFatal($"Hubo un error creando la página indicada. tipoPagina: {tipoPagina}, isRoot: {isRoot}, finishCurrent: {finishCurrent}.", ex, nameof(GoToPage));
			}

			// Si llegamos aquí y no tenemos ninguna página que mostrar, rompemos el flujo.
			if (newPage == null) return;

			// Runs before the main-thread push is queued, so the loading indicator stops even if
			// the push later fails.
			UIManager.StopCargando();

			// Ejecutamos en el thread principal el proceso de navegación en si
			MainThread.BeginInvokeOnMainThread(async () =>
			{
				try
				{
					DebugInfo.AddStep("Página creada con éxito, navegamos hacia esta en el hilo principal.", nameof(GoToPage));

					// Incluimos la información del TipoPagina
					var exPage = newPage as ExtendedContentPage;
					if (exPage != null)
					{
						// The type is stored on the page so later same-page checks and
						// BuscarPagina can find it. With a GestionUsuarios to Login fallback, the
						// page is tagged Login; with an unvalidated phone, ValidacionSMS.
						exPage.TipoPagina = tipoPagina;
					}


					if (isRoot)
					{
						// Si queremos navegar una página como Root, eliminamos el botón de atrás y prevenimos la vuelta hacia atrás.
						NavigationPage.SetHasBackButton(newPage, false);

						if (exPage != null)
						{
							exPage.HasParent = false;
						}
					}

					// Empleamos PushAsync para poder ir más adelante teniendo opción a retroceder con el boton de atrás.
					await Application.Current.MainPage.Navigation.PushAsync(newPage).ConfigureAwait(true);

					// Si anteriormente tenemos stack, limpiamos páginas inutilizadas
					if (isRoot)
					{
						// Vamos eliminando la primera página del stack hasta que tengamos como primera la que acabamos de introudcir.
						while (stack[0] != newPage)
						{
							Application.Current.MainPage.Navigation.RemovePage(stack[0]);
						}
					}
					else if (finishCurrent)
					{
						// Esto debería eliminar la página que estabamos viendo, puesto que metimos una nueva debajo.
						Application.Current.MainPage.Navigation.RemovePage(stack[stack.Count - 2]);
					}
				}
				catch (Exception ex)
				{
					Logger.LogFatal($"Hubo un error inicializando o navegando a la página indicada. tipoPagina: {tipoPagina}, isRoot: {isRoot}, finishCurrent: {finishCurrent}. Detalle de la excepción:\n{ex}", null, nameof(GoToPage));
				}
			});
		}

		/// <summary>
		/// Realiza una vuelta hacia atrás y descarta la página actual.
		/// </summary>
		public static void GoBack()
		{
#pragma warning disable CS1998
			Device.BeginInvokeOnMainThread(async () =>
			{
				try
				{
					// Realizamos la pop de la navegación, esto activa la siguiente página del stack.
					await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(true);
				}
				catch (Exception ex)
				{
					if (ex is NotSupportedException)
					{
						Logger.LogDebug("Excepción en GoBack", ex, nameof(GoBack));
					}
					else
					{
						Logger.LogFatal(ex, nameof(GoBack));
					}
				}
			});
#pragma warning restore CS1998
		}

		/// <summary>
		/// Vuelve atrás hasta la página indicada. 
		/// Si no se indica ninguna, realiza la vuelta atrás normal.
		/// </summary>
		/// <param name="destination">La página destino</param>
		public static async Task GoBackToPage(Pagina destination)
		{
			DebugInfo.AddStep($"{destination}", nameof(GoBackToPage));

			try
			{
				if (destination == Pagina.None)
				{
					// Si no indicamos ninguna página, realizamos la vuelta atrás normal.
					GoBack();
					return;
				}

				// Realizamos el proceso en el thread de la UI.
				Device.BeginInvokeOnMainThread(async () =>
				{
					try
					{
						DebugInfo.AddStep("Invertir stack", nameof(GoBackToPage));
						var comeback = Application.Current.MainPage.Navigation.NavigationStack.ToList();
						// Walks the stack from newest to oldest and collects every page above the
						// first one of the destination type. Those pages are removed directly, and
						// the final pop shows the destination.
						List<Page> pagesBeforeComeback = new List<Page>();
						comeback.Reverse();

						DebugInfo.AddStep("Eliminar pagina en posicion 0 (mas reciente)", nameof(GoBackToPage));
						// Eliminamos la pagina mas reciente de la lista, puesto que sabemos que ya estamos ahí.
						comeback.RemoveAt(0);

						DebugInfo.AddStep($"Recoger paginas a eliminar hasta llegar a {destination}", nameof(GoBackToPage));
						// Dejamos preparada la lista de paginas que hay que eliminar en el stack.
						foreach (var page in comeback)
						{
							// A page that is not an ExtendedContentPage throws here, and the
							// exception is logged below.
							var pageType = (page as ExtendedContentPage).TipoPagina;
							if (pageType == destination)
							{
								break;
							}
							else
							{
								pagesBeforeComeback.Add(page);
							}
						}

						DebugInfo.AddStep($"Eliminar las {pagesBeforeComeback?.Count} páginas sobrantes", nameof(GoBackToPage));
						// Eliminamos todas las paginas intermedias que queremos quitar del stack.
						foreach (var page in pagesBeforeComeback)
						{
							Application.Current.MainPage.Navigation.RemovePage(page);
						}

						DebugInfo.AddStep("Volver atrás", nameof(GoBackToPage));
						// Realizamos la vuelta a la página. Como el parámetro de la página actual vuelve a
						// ser el más reciente, la navegación funciona sin problema.
						Navigator.GoBack();
					}
					catch (Exception ex)
					{
						string message = $"Excepción en {Helper.GetCurrentMethod()}";

						if (ex is NotSupportedException)
						{
							Logger.LogDebug(message, ex, nameof(GoBackToPage));
						}
						else
						{
							Logger.LogFatal(message, ex, nameof(GoBackToPage));
						}
					}
				});
			}
			catch (Exception ex)
			{
				string message = $"Excepción en {Helper.GetCurrentMethod()}";

				if (ex is NotSupportedException)
				{
					Logger.LogDebug(message, ex, nameof(GoBackToPage));
				}
				else
				{
					Logger.LogFatal(message, ex, nameof(GoBackToPage));
				}
			}
		}

		public static void ReloadApp()
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				// Replaces the whole navigation root, so every open page is thrown away and the
				// app starts again from the terms page.
				var ventanaPrincipal = new NavigationPage(new TerminosUsoPage())
				{
					BarTextColor = ResourceHelper.GetResource("ToolbarElementColor") as Color? ?? Color.White,
					BarBackgroundColor = ResourceHelper.GetResource("ToolbarColor") as Color? ?? Color.Blue,
				};

				Application.Current.MainPage = ventanaPrincipal;
				return;
			});
		}

		public static async Task AbrirNavegadorWeb(string url, string tituloPagina = null)
		{
			if (AppManager.IsDesarrollo)
			{
				// In development builds the test host name is replaced with a local address before
				// navigation.
				url = url.Replace("servidor-pruebas.example", "10.10.91.14");
			}

			Extras.WebBrowser_TituloPagina = tituloPagina ?? "Portal del Paciente";
			Extras.WebBrowser_Url = url;

			await AppManager.Instance.Navigator.GoToPage(Pagina.NavegadorWeb).ConfigureAwait(true);
		}
	}
}
