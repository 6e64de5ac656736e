// Stand-in for Mono.Android's Android.Locations: the device's GPS and geocoder, as the app calls them.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.OS;

namespace Android.Locations
{
    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
    }

    public class LocationManager
    {
        readonly List<ILocationListener> listeners = new List<ILocationListener>();

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            // Provider, minimum time and minimum distance are ignored here, so every delivered fix
            // reaches every listener, where Android throttles by them.
            listeners.Add(listener);
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            listeners.Remove(listener);
        }

        internal void Deliver(Location location)
        {
            foreach (ILocationListener listener in listeners.ToList())
            {
                listener.OnLocationChanged(location);
            }
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>
        /// Metres to the other point.
        /// </summary>
        public float DistanceTo(Location dest)
        {
            // Computed here on a sphere through Xamarin.Essentials; Android measures on the WGS84
            // ellipsoid, so results can differ slightly.
            return (float)(1000 * Xamarin.Essentials.Location.CalculateDistance(Latitude, Longitude, dest.Latitude, dest.Longitude, Xamarin.Essentials.DistanceUnits.Kilometers));
        }
    }

    public class Address
    {
        public string Locality { get; set; }
    }

    public class Geocoder
    {
        /// <summary>
        /// The towns this device's geocoder knows.
        /// </summary>
        static readonly (string Name, double Latitude, double Longitude)[] Towns =
        {
            ("Paris", 48.8566, 2.3522),
            ("Versailles", 48.8049, 2.1204),
            ("Lyon", 45.7640, 4.8357),
            ("Marseille", 43.2965, 5.3698),
            ("Lille", 50.6292, 3.0573)
        };

        public Geocoder(Context context)
        {
        }

        /// <summary>
        /// The towns within 10 km of the point, nearest first.
        /// </summary>
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults)
        {
            // Answers offline from the fixed list above and fills only Locality, unlike Android's
            // fuller addresses.
            var point = new Location(latitude, longitude);
            return Towns
                .Select(t => (t.Name, Distance: point.DistanceTo(new Location(t.Latitude, t.Longitude))))
                .Where(t => t.Distance <= 10000)
                .OrderBy(t => t.Distance)
                .Take(maxResults)
                .Select(t => new Address { Locality = t.Name })
                .ToList();
        }
    }

    public enum Availability
    {
        OutOfService,
        TemporarilyUnavailable,
        Available
    }

    public class LocationChangedEventArgs : EventArgs
    {
        public LocationChangedEventArgs(Location location)
        {
            Location = location;
        }

        public Location Location { get; }
    }

    public class ProviderDisabledEventArgs : EventArgs
    {
        public ProviderDisabledEventArgs(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }
    }

    public class ProviderEnabledEventArgs : EventArgs
    {
        public ProviderEnabledEventArgs(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }
    }

    public class StatusChangedEventArgs : EventArgs
    {
        public StatusChangedEventArgs(string provider, Availability status, Bundle extras)
        {
            Provider = provider;
            Status = status;
        }

        public string Provider { get; }

        public Availability Status { get; }
    }
}
