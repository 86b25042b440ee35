/*
 * Reads one position from the device's geolocator and turns it into a GeoLocation marked as
 * sensor-origin. If location is off, LocationTurnedOffException is raised before any read, and a
 * cancelled read raises LocationTimeoutException. A null position or any other failure returns
 * null.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator;
using BuilderImmutableObject;

namespace Core.Location
{
    public class DeviceLocationProvider : IDeviceLocationProvider
    {
        private IDeviceLocationSettings deviceLocationSettings;
        
        public DeviceLocationProvider(IDeviceLocationSettings deviceLocationSettings)
        {
            this.deviceLocationSettings = deviceLocationSettings;
        }
        
        public async Task<GeoLocation> GetLocationFromDevice()
        {
            if (!deviceLocationSettings.GetIsLocationEnabled())
            {
                // Thrown before the try, so the general catch below can't turn it into null.
                throw new LocationTurnedOffException();
            }

            try
            {
                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 50;
                // Gives up after eight seconds; heading isn't requested, yet position.Heading is
                // still copied below.
                var position = await locator.GetPositionAsync(
                    timeout: TimeSpan.FromSeconds(8),
                    includeHeading: false
                );
                
                if (position == null)
                {
                    return null;
                }
                
                // Time is stored as the UTC DateTime of the position's timestamp offset.
                return new GeoLocation().Set(v => v.Longitude, position.Longitude)
                    .Set(v => v.Latitude, position.Latitude)
                    .Set(v => v.Accuracy, position.Accuracy)
                    .Set(v => v.Heading, position.Heading)
                    .Set(v => v.Speed, position.Speed)
                    .Set(v => v.Altitude, position.Altitude)
                    .Set(v => v.AltitudeAccuracy, position.AltitudeAccuracy)
                    .Set(v => v.Time, position.Timestamp.UtcDateTime)
                    .Set(v => v.Origin, LocationOrigin.SENSOR)
                    .Build();

            }
            catch (TaskCanceledException)
            {
                // The location action creator maps this to a Timeout status.
                throw new LocationTimeoutException();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
