/*
 * Shows dialogs, a temporary message bubble and a loading indicator on the app's current page. The
 * dialog methods queue the call on the main thread and return the user's answer through a
 * TaskCompletionSource, so they can be awaited from any thread. The bubble and the loading flag
 * are set on the current ExtendedContentPage and later cleared by one-shot timers or by
 * StopCargando. StartCargando and StopCargando share _paginaCargando, which decides whether a
 * pending indicator still appears.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using AppPacientes.CustomRenderers;
using AppPacientes.Views;
using AppPacientes.Views.Modal;
using AppPacientes.Debug;
using AppPacientes.Locale;
using AppPacientes.Resources.Constantes;

namespace AppPacientes.Helpers
{
    public static class UIManager
    {
        /// <summary>
        /// With an empty cancel label, a single-button alert is shown and the task always completes
        /// with true. Otherwise it completes with true for accept and false for cancel.
        /// </summary>
        public static Task<bool> DisplayAlert(string message, string title = "", string accept = "Ok", string cancel = "")
        {
            var tcs = new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (!string.IsNullOrWhiteSpace(cancel))
                {
                    var result = await Application.Current.MainPage.DisplayAlert(title, message, accept, cancel).ConfigureAwait(true);
                    tcs.SetResult(result);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(title, message, accept).ConfigureAwait(true);
                    tcs.SetResult(true);
                }
            });

            return tcs.Task;
        }

        public static void DisplayModalAlert(string message, string title = null, string boton = null)
        {
            // A null title falls back to the app name, and the message is shown in a modal
            // HtmlPage.
            title = title ?? Parametro.NombreApp;
            Device.BeginInvokeOnMainThread(() => Navigator.ShowModalPage(new HtmlPage(message, title, boton)));
        }

        public static Task<string> DisplayActionSheet(string message = null, bool cancel = false, params string[] acciones)
        {
            var tcs = new TaskCompletionSource<string>();

            // The localized cancel button appears only when requested and no destructive button is
            // offered. The task yields the text of the chosen button.
            var cancelString = cancel ? AppResources.Cancelar : null;

            Device.BeginInvokeOnMainThread(async () =>
            {
                var action = await Application.Current.MainPage.DisplayActionSheet(message, cancelString, null, acciones).ConfigureAwait(true);

                tcs.SetResult(action);
            });

            return tcs.Task;
        }

        /// <summary>
        /// Always uses the localized Si and No labels, and true means the user confirmed.
        /// </summary>
        public static Task<bool> DisplayConfirmacion(string message, string titulo = "")
        {
            var tcs = new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(async () =>
            {
                var confirmado = await Application.Current.MainPage.DisplayAlert(titulo,
                                                                          message,
                                                                          AppResources.Si,
                                                                          AppResources.No).ConfigureAwait(true);

                tcs.SetResult(confirmado);
            });


            return tcs.Task;
        }

        public static Task<bool> DisplayConfirmacion(string message, string confirmar, string cancelar, string titulo = "")
        {
            // If either custom label is missing, both fall back to Si and No. The custom-label
            // path calls DisplayAlert directly, without the main-thread queueing the other
            // overload uses.
            if (confirmar == null || cancelar == null)
            {
                return DisplayConfirmacion(message, titulo);
            }

            return Application.Current.MainPage.DisplayAlert(titulo, message, confirmar, cancelar);
        }

        public static void DisplayBubble(string message)
        {
            try
            {
                var page = Navigator.GetCurrentPage();

                if (page is ExtendedContentPage paginaActual)
                {
                    // While a bubble is showing, a new message is dropped, not queued.
                    if (paginaActual.BurbujaGlobalVisible)
                    {
                        return;
                    }

                    paginaActual.BurbujaGlobalTexto = message;
                    paginaActual.BurbujaGlobalVisible = true;

                    // Returning false makes the timer fire once, hiding the bubble after
                    // Parametro.TiempoVisibleBurbujaGlobal seconds.
                    Device.StartTimer(TimeSpan.FromSeconds(Parametro.TiempoVisibleBurbujaGlobal), () =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (paginaActual != null)
                            {
                                paginaActual.BurbujaGlobalTexto = null;
                                paginaActual.BurbujaGlobalVisible = false;
                            }
                        });

                        return false;
                    });
                }
            }
            catch(Exception e)
            {
                Logger.LogDebug($"Excepción en {Helper.GetCurrentMethod()}", e);

                // On failure, the bubble is hidden on whatever page is current now, so a half-set
                // bubble does not stay visible.
                try
                {
                    if (Navigator.GetCurrentPage() is ExtendedContentPage paginaActual)
                    {
                        if (paginaActual != null)
                        {
                            paginaActual.BurbujaGlobalTexto = null;
                            paginaActual.BurbujaGlobalVisible = false;
                        }
                    }
                }
                catch (Exception e2)
                {
                    Logger.LogDebug($"Excepción en {Helper.GetCurrentMethod()} dentro del catch, intentando ocultar la burbuja actual (si la hay).", e2);
                }
            }
        }

        /// <summary>
        /// The page waiting to show the indicator; StopCargando clears it.
        /// </summary>
        static ExtendedContentPage _paginaCargando;

        /// <summary>
        /// The indicator shows after 0.1 seconds, unless StopCargando has run in the meantime.
        /// </summary>
        public static void StartCargando()
        {
            try
            {
                var page = Navigator.GetCurrentPage();

                if (page is ExtendedContentPage paginaActual)
                {
                    // Marks this page as the one waiting. A later StopCargando, or a StartCargando
                    // on another page, replaces the mark.
                    _paginaCargando = paginaActual;
                    Device.StartTimer(TimeSpan.FromSeconds(0.1), () =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Skips showing when the mark has changed. For example, StartCargando
                            // at 0 s and StopCargando at 0.05 s leave _paginaCargando null, so
                            // nothing appears at 0.1 s.
                            if (_paginaCargando != paginaActual) return;
                            // Both the page and its view model, when it is a BaseViewModel, carry
                            // the loading flag.
                            paginaActual.IsLoading = true;

                            if (paginaActual.BindingContext is BaseViewModel viewModel)
                            {
                                viewModel.IsLoading = true;
                            }
                        });

                        return false;
                    });
                }
            }
            catch(Exception e)
            {
                Logger.LogDebug($"Excepción en {Helper.GetCurrentMethod()}", e);
            }
        }

        public static void StopCargando()
        {
            try
            {
                // Clearing the mark first cancels any indicator still waiting on its timer. The
                // flags are then reset on the page that is current now, which may differ from the
                // one that started loading.
                _paginaCargando = null;
                var page = Navigator.GetCurrentPage();

                if (page is ExtendedContentPage paginaActual)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            paginaActual.IsLoading = false;

                            if (paginaActual.BindingContext is BaseViewModel viewModel)
                            {
                                viewModel.IsLoading = false;
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.LogDebug($"Excepción en {Helper.GetCurrentMethod()}", e);
                        }
                    });
                }
            }
            catch(Exception e)
            {
                Logger.LogDebug($"Excepción en {Helper.GetCurrentMethod()}", e);
            }
        }

    }
}
