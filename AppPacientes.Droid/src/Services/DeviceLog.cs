/*
 * Implements IDeviceLog on Android by passing info text to LogUtils, which logs it under the
 * log_appName tag.
 */
using AppPacientes.Droid.Helpers;
using AppPacientes.Services;
using AndroidOs = Android.OS;

namespace AppPacientes.Droid.Services
{
    public class DeviceLog : IDeviceLog
    {
        public void LogInfo(string texto)
        {
            LogUtils.LogInfo(texto);
        }

        public void SetStrictMode(bool on)
        {
        }
    }
}
