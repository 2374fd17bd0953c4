#if __ANDROID__
using Android.App;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using AppPacientes.Helpers;
using AppPacientes.Debug;
using Java.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;

namespace AppPacientes.Droid.Services
{
    public class Geolocator : Java.Lang.Object, AppPacientes.Services.IGeolocator, ILocationListener
    {
        /// <summary>
        /// La posicion pedida al gps o a la red, que llega a OnLocationChanged
        /// </summary>
        private TaskCompletionSource<Location> _posicion;

        public Geolocator()
        {
            JsonConvert.DefaultSettings = JsonParser.GetJsonDefaultSettings();
        }

        /// <summary>
        /// Obtiene la dirección (o dirección más cercana) de la posicion geoposicionada actual del dispositivo
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetAddressForPositionAsync()
        {
            string address = null;
            try
            {
                //Llamaremos a las API nombradas por proveedores en vez de usar criterios con la idea de centralizar la politica de localizacion en esta comprobacion
                LocationManager locationManager = (LocationManager)Application.Context.GetSystemService(Android.Content.Context.LocationService);
                Location actualLocation = null;

                if (locationManager.IsProviderEnabled(LocationManager.GpsProvider)) //Preferimos el gps
                    actualLocation = await PedirPosicion(locationManager, LocationManager.GpsProvider).ConfigureAwait(false);
                else if (locationManager.IsProviderEnabled(LocationManager.NetworkProvider))  //Si no los tenemos activado probamos con el de red
                    actualLocation = await PedirPosicion(locationManager, LocationManager.NetworkProvider).ConfigureAwait(false);
                else if (locationManager.IsProviderEnabled(LocationManager.PassiveProvider)) //Si no el pasivo
                    actualLocation = locationManager.GetLastKnownLocation(LocationManager.PassiveProvider); // Use a cached location instead

                //Con una posicion basta: se dejan de pedir actualizaciones
                locationManager.RemoveUpdates(this);

                //Si hemos obtenido una posicion, pasamos su direccion
                if (actualLocation != null)
                    address = await ReverseGeocoding(actualLocation.Latitude, actualLocation.Longitude).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.LogError($"Geolocator (Android) -> GetAddressForPositionAsync: Hubo un problema al obtener la posicion GPS: " + ex, null, "GetAddressForPositionAsync");
            }

            return address;
        }

        /// <summary>
        /// Pide actualizaciones al proveedor y espera la primera posicion, que llega a OnLocationChanged
        /// </summary>
        private Task<Location> PedirPosicion(LocationManager locationManager, string proveedor)
        {
            _posicion = new TaskCompletionSource<Location>();
            locationManager.RequestLocationUpdates(proveedor, 1000, 1, this);
            return _posicion.Task;
        }

        /// <summary>
        /// Realiza la llamada mediante GET a la URL proporcionada
        /// </summary>
        /// <param name="url">Url  a la que llamar</param>
        /// <returns></returns>
        private async Task<string> HttpRequest(string url)
        {
            WebResponse webResponse = await ((HttpWebRequest)WebRequest.Create(new Uri(url))).GetResponseAsync().ConfigureAwait(false);
            using (System.IO.StreamReader reader = new System.IO.StreamReader(webResponse.GetResponseStream()))
            {
                return await reader.ReadToEndAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Obtenemos la dirección de una latitud y longitud mediante una peticion a la API autoposicionamiento
        /// </summary>
        /// <param name="latitud"></param>
        /// <param name="longitud"></param>
        /// <returns></returns>
        private async Task<string> ReverseGeocoding(double latitud, double longitud)
        {
            string address = null;
            try
            {
                //El ajuste APPPACIENTES_GEOCODIFICACION (la URL del servicio, sin parametros) sustituye al servicio de mapas
                var finalUrl = (System.Environment.GetEnvironmentVariable("APPPACIENTES_GEOCODIFICACION") ?? "http://maps.googleapis.com/maps/api/geocode/json") + "?latlng=" + latitud.ToString(CultureInfo.InvariantCulture) + "," + longitud.ToString(CultureInfo.InvariantCulture) + "&sensor=true_or_false";

                var json = await HttpRequest(finalUrl).ConfigureAwait(false);

                if (json != null)
                {
                    var obj = JsonConvert.DeserializeObject<JObject>(json);
                    var results = obj["results"];

                    if (results.HasValues)
                        address = results[0]["formatted_address"].ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("ReverseGeocoding() " + ex, null, "ReverseGeocoding");
            }

            return address;
        }

        #region ILocationListener

        public void OnLocationChanged(Location location)
        {
            _posicion?.TrySetResult(location);
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }

        #endregion
    }
}
#endif
