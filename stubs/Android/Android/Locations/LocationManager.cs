// Stand-in for Android.Locations.LocationManager (Mono.Android): the GPS is on; each update request gets the
// phone's position (APPPACIENTES_POSICION "lat,lon"; Madrid if not set) on the main thread; no cached position.
using System;
using System.Globalization;

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";

        public bool IsProviderEnabled(string provider) => provider == GpsProvider;

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            var posicion = (Environment.GetEnvironmentVariable("APPPACIENTES_POSICION") ?? "40.4168,-3.7038").Split(',');
            var location = new Location(double.Parse(posicion[0], CultureInfo.InvariantCulture), double.Parse(posicion[1], CultureInfo.InvariantCulture));
            Dispositivo.Proceso.Hilo.Encolar(() => listener.OnLocationChanged(location));
        }

        /// <summary>Stops the updates to the listener; each request above sends a single position, so nothing is left to stop.</summary>
        public void RemoveUpdates(ILocationListener listener)
        {
        }

        public Location GetLastKnownLocation(string provider) => null;
    }

    public class Location : Java.Lang.Object
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);

        void OnProviderDisabled(string provider);

        void OnProviderEnabled(string provider);

        void OnStatusChanged(string provider, Availability status, OS.Bundle extras);
    }

    public enum Availability
    {
        Available = 2
    }
}
