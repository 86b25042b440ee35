/*
 * Reads GPS coordinates and the original capture time from a JPEG's EXIF data and returns them as
 * a GeoLocation marked as photo-origin. A missing file, unreadable data, an unknown hemisphere
 * reference or unusable coordinates yields null instead of an exception. The batch method starts
 * one lookup per path and waits for all of them.
 */
using System;
using System.Threading.Tasks;
using ExifLib;
using PCLStorage;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;

namespace Core.Location
{
    public class PhotoLocationProvider : IPhotoLocationProvider
    {
        public async Task<GeoLocation> GetLocationFromPhoto(string photoPath)
        {
            GeoLocation locationFromMetadata = null;

            try
            {
                var file = await FileSystem.Current.GetFileFromPathAsync(photoPath);

                if (file == null)
                {
                    return null;
                }
            
                using (var stream = await file.OpenAsync(PCLStorage.FileAccess.Read))
                {
                    var metadata = ExifReader.ReadJpeg(stream);

                    // Both hemisphere references must be known, because they decide the signs
                    // applied below.
                    if (
                        metadata != null && 
                        metadata.GpsLatitudeRef != ExifGpsLatitudeRef.Unknown &&
                        metadata.GpsLongitudeRef != ExifGpsLongitudeRef.Unknown
                    )
                    {
                        double? lat = ConvertToDecimal(metadata.GpsLatitude);
                        double? lng = ConvertToDecimal(metadata.GpsLongitude);
                    
                        if (lng.HasValue && lat.HasValue)
                        {
                            // EXIF stores unsigned values, so south latitudes and west longitudes
                            // are negated; for example, 33.5 with South becomes -33.5.
                            if (metadata.GpsLatitudeRef == ExifGpsLatitudeRef.South)
                            {
                                lat = -lat;
                            }
                        
                            if (metadata.GpsLongitudeRef == ExifGpsLongitudeRef.West)
                            {
                                lng = -lng;
                            }
                            
                            // A missing or malformed capture time leaves photoTime at
                            // default(DateTime), and the location is still built.
                            DateTime.TryParseExact(metadata.DateTimeOriginal, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime photoTime);

                            // Only longitude, latitude, time and origin carry data; the five other
                            // numeric arguments are zero.
                            locationFromMetadata = new GeoLocation(
                                lng.Value,
                                lat.Value,
                                0,
                                0,
                                0,
                                0,
                                0,
                                photoTime,
                                LocationOrigin.PHOTO
                            );
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Nothing to do here, skip location getting
            }

            return locationFromMetadata;
        }
        
        public Task<GeoLocation[]> GetDeviceGeoLocationFromPhotos(IEnumerable<string> photoPaths)
        {
            // Task.WhenAll keeps input order, and each lookup catches its own errors, so one bad
            // photo gives a null entry rather than failing the batch.
            return Task.WhenAll(photoPaths.Select(GetLocationFromPhoto));
        }

        private double? ConvertToDecimal(double[] degreesMinutesSeconds)
        {
            // Needs exactly three parts (degrees, minutes, seconds) with at least one non-zero.
            // For example, 40, 26, 46 gives 40 + 26/60 + 46/3600 = 40.4461.
            if (degreesMinutesSeconds.Length != 3 || !degreesMinutesSeconds.Any(value => value != 0))
            {
                return null;
            }
            
            return degreesMinutesSeconds[0] +
                (degreesMinutesSeconds[1] / 60) +
                (degreesMinutesSeconds[2] / 3600);
        }
    }
}
