/*
 * Wraps device, platform and app-version queries behind static helpers, using Xamarin.Essentials
 * directly or the platform `IDeviceInfo` and `IInputService` services resolved through
 * `DependencyService`. The helpers keep no state of their own except the device id, which is
 * stored on the shared preferences object. Most actions catch their exceptions, log them and
 * report failure through a `false` or `null` result instead of throwing.
 */
using AppPacientes.Debug;
using AppPacientes.Resources.Constantes;
using AppPacientes.Services;
using System;
using System.IO;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppPacientes.Helpers
{
    public static class DeviceManager
    {
        public static bool PlatformAndroid
        {
            get { return DeviceInfo.Platform == DevicePlatform.Android; }
        }

        public static bool PlatformiOS
        {
            get { return DeviceInfo.Platform == DevicePlatform.iOS; }
        }

        public static void Vibrate()
        {
            try
            {
                // Vibrates for a fixed half second; devices without a vibrator reach the first
                // catch and only log it.
                Vibration.Vibrate(TimeSpan.FromMilliseconds(500));
            }
            catch (FeatureNotSupportedException fEx)
            {
                Logger.LogDebug(fEx.ToString(), callerName: nameof(Vibrate));
            }
            catch (Exception ex)
            {
                Logger.LogDebug($"{ ex }", callerName: nameof(Vibrate));
            }
        }

        public static string GetDeviceId()
        {
            // The platform id is fetched only on the first call; later calls return the value kept
            // on the preferences object.
            if (PreferencesManager.Preferences.DispositivoInformacion.DispositivoId == null)
            {
                PreferencesManager.Preferences.DispositivoInformacion.DispositivoId = DependencyService.Get<IDeviceInfo>().GetDeviceId();
            }

            return PreferencesManager.Preferences.DispositivoInformacion.DispositivoId;
        }

        public static bool CheckGooglePlayServices()
        {
            return DependencyService.Get<IDeviceInfo>().CheckGooglePlayServices();
        }

        public static async Task<bool> OpenInDeviceBrowser(string enlace, bool external = false)
        {
            // Converts the link to a `Uri` and defers to the overload below, so callers only see
            // `true` or `false`.
            return await OpenInDeviceBrowser(new Uri(enlace), external).ConfigureAwait(true);
        }

        private static async Task<bool> OpenInDeviceBrowser(Uri enlace, bool external = false)
        {
            try
            {
                // With `external` false the system-preferred mode is used, which normally keeps
                // the page inside the app; `true` hands it to the external browser.
                await Browser.OpenAsync(enlace, external ? BrowserLaunchMode.External : BrowserLaunchMode.SystemPreferred).ConfigureAwait(true);

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogDebug(string.Format("No se pudo abrir el enlace {0}. Detalle de la excepción:\n{1}", enlace, ex), callerName: nameof(OpenInDeviceBrowser));

                return false;
            }
        }

        public static string GetVersionName()
        {
            return Parametro.AppVersion;
        }

        public static int GetBuildNumber()
        {
            // An unparsable build string yields 0, e.g. "57" gives 57 but "5.7" gives 0.
            if (!int.TryParse(Parametro.AppBuild, out var versionCode))
            {
                return 0;
            }
            return versionCode;
        }

        public static string GetDeviceManufacturer()
        {
            return DeviceInfo.Manufacturer;
        }

        public static string GetDeviceName()
        {
            return DeviceInfo.Name;
        }

        public static string GetDeviceModel()
        {
            return DeviceInfo.Model;
        }

        public static string GetPlatformInfo()
        {
            // Joins the values with hyphens, e.g. model "X", platform Android and version "10"
            // give "X-Android-10".
            return DeviceInfo.Model + "-" + DeviceInfo.Platform + "-" + DeviceInfo.VersionString;
        }

        public static string GetResolution()
        {
            // Reports the main display's width and height as "WIDTHxHEIGHT", e.g. "1080x1920".
            return $"{ DeviceDisplay.MainDisplayInfo.Width }x{ DeviceDisplay.MainDisplayInfo.Height }";
        }

        public static bool HasTelephony()
        {
            return DependencyService.Get<IDeviceInfo>().HasTelephony();
        }

        public static bool HasConnectivity()
        {
            var connectivity = Connectivity.NetworkAccess;

            // Constrained internet also counts as connected, so this is `false` only for local,
            // none or unknown access.
            return connectivity == NetworkAccess.Internet || connectivity == NetworkAccess.ConstrainedInternet;
        }

        public static void OpenAppSettings()
        {
            try
            {
                AppInfo.ShowSettingsUI();
            }
            catch (Exception ex)
            {
                Logger.LogDebug("Se produjo una excepción al abrir las preferencias del sistema", ex, nameof(OpenAppSettings));
            }
        }

        /// <summary>
        /// Returns `false` if the dialer could not be opened, for example when the device cannot
        /// place calls.
        /// </summary>
        public static bool LlamarTelefono(string telefono)
        {
            var result = true;

            try
            {
                PhoneDialer.Open(telefono);

            }
            catch (Exception ex)
            {
                Logger.LogDebug($"Error en { nameof(LlamarTelefono) }: { ex }", callerName: nameof(LlamarTelefono));

                result = false;
            }

            return result;
        }

        public static void KillApp()
        {
            try
            {
                // Any exception from the platform service is ignored, so the caller gets no
                // feedback on failure.
                DependencyService.Get<IDeviceInfo>().KillApp();
            }
            catch { }
        }

        public static void HideKeyboard()
        {
            try
            {
                DependencyService.Get<IInputService>().HideKeyboard();
            }
            catch { }
        }

        public static async Task<Stream> TakeScreenshot()
        {
            try
            {
                // Returns a PNG stream of the current screen, or `null` when capture is
                // unsupported or fails.
                if (Screenshot.IsCaptureSupported)
                {
                    var screen = await Screenshot.CaptureAsync();

                    return await screen.OpenReadAsync(ScreenshotFormat.Png);
                }
            }
            catch { }

            return null;
        }
    }
}
