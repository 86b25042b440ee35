/*
 * Holds one position fix: coordinates, accuracies, optional heading and speed, altitude, origin
 * and a UTC time. The setters are private and only the constructors assign them. Equals compares
 * Longitude, Latitude, Accuracy and Altitude within a small tolerance and the other fields
 * exactly. The == and != operators route through Equals and handle null.
 */
using System;
using System.Collections.Generic;

namespace Core.Location
{
    public class GeoLocation : IEquatable<GeoLocation>
    {
        public double Longitude { get; private set; }
        public double Latitude { get; private set; }

        /// <summary>
        /// Horizontal accuracy, radial, in meters
        /// </summary>
        public double Accuracy { get; private set; }

        /// <summary>
        /// Heading in degrees
        /// </summary>
        public double? Heading { get; private set;}

        /// <summary>
        /// Speed in m/s
        /// </summary>
        public double? Speed { get; private set;}

        /// <summary>
        /// Altitude in meters
        /// </summary>
        public double Altitude { get; private set; }

        /// <summary>
        /// Vertical accuracy, in meters
        /// </summary>
        public double? AltitudeAccuracy { get; private set; }

        public LocationOrigin Origin { get; private set; }

        /// <summary>
        /// Timestamp in UTC.
        /// </summary>
        public DateTime Time { get; private set; }

        /// <summary>
        /// Leaves every property at its default: zero coordinates, accuracy and altitude, null
        /// optional values, the default Origin, and DateTime.MinValue for Time.
        /// </summary>
        [Obsolete]
        public GeoLocation() {}

        /// <summary>
        /// Assigns every property as given, with no range checks, so the caller must already supply
        /// Time in UTC as the property's comment states.
        /// </summary>
        public GeoLocation(double longitude, double latitude, double accuracy, double? heading, double? speed, double altitude,
            double? altitudeAccuracy, DateTime time, LocationOrigin origin)
        {
            Longitude = longitude;
            Latitude = latitude;
            Accuracy = accuracy;
            Heading = heading;
            Speed = speed;
            Altitude = altitude;
            AltitudeAccuracy = altitudeAccuracy;
            Time = time;
            Origin = origin;
        }

        public override string ToString()
        {
            // Leaves out AltitudeAccuracy and Origin, and writes a null Heading or Speed as empty
            // text.
            return String.Concat("Longitude: ", Longitude, " Latitude: ", Latitude, " Accuracy: ", Accuracy, " Time: ", Time, " Heading: ", Heading, " Speed: ", Speed, " Altitude: ", Altitude);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GeoLocation);
        }

        public bool Equals(GeoLocation other)
        {
            // This tolerance applies only to Longitude, Latitude, Accuracy and Altitude. For
            // example, longitudes 10.000001 and 10.000009 differ by 8e-6 and match, while 10.0 and
            // 10.00002 differ by 2e-5 and do not.
            var epsilon = 1e-5;
            // The nullable fields must match exactly: two nulls are equal, and a null never equals
            // a value. Time uses DateTime equality on ticks.
            return other != null &&
                   Math.Abs(Longitude - other.Longitude) < epsilon &&
                   Math.Abs(Latitude - other.Latitude) < epsilon &&
                   Math.Abs(Accuracy - other.Accuracy) < epsilon &&
                   EqualityComparer<double?>.Default.Equals(Heading, other.Heading) &&
                   EqualityComparer<double?>.Default.Equals(Speed, other.Speed) &&
                   Math.Abs(Altitude - other.Altitude) < epsilon &&
                   EqualityComparer<double?>.Default.Equals(AltitudeAccuracy, other.AltitudeAccuracy) &&
                   Time == other.Time && 
                   Origin == other.Origin;
        }

        public override int GetHashCode()
        {
            // Folds in each of the nine fields in turn by multiplying the running value and adding
            // that field's hash.
            var hashCode = 1829684924;
            hashCode = hashCode * -1521134295 + Longitude.GetHashCode();
            hashCode = hashCode * -1521134295 + Latitude.GetHashCode();
            hashCode = hashCode * -1521134295 + Accuracy.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<double?>.Default.GetHashCode(Heading);
            hashCode = hashCode * -1521134295 + EqualityComparer<double?>.Default.GetHashCode(Speed);
            hashCode = hashCode * -1521134295 + Altitude.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<double?>.Default.GetHashCode(AltitudeAccuracy);
            hashCode = hashCode * -1521134295 + Time.GetHashCode();
            hashCode = hashCode * -1521134295 + Origin.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(GeoLocation location1, GeoLocation location2)
        {
            // EqualityComparer settles null cases itself (both null gives true, one null gives
            // false) before it calls Equals. This keeps the != null check inside Equals from
            // recursing back into this operator without end.
            return EqualityComparer<GeoLocation>.Default.Equals(location1, location2);
        }

        public static bool operator !=(GeoLocation location1, GeoLocation location2)
        {
            return !(location1 == location2);
        }
    }
}
