// Stand-ins for PCLStorage (files, over System.IO), ExifLib (JPEG EXIF reading, handed on to the MetadataExtractor
// package) and Microsoft.AppCenter (Analytics and Crashes: a plain stand-in that sends nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum FileAccess { Read, ReadAndWrite }

    public interface IFile
    {
        string Name { get; }
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default(CancellationToken));
    }

    public interface IFileSystem
    {
        Task<IFile> GetFileFromPathAsync(string path, CancellationToken cancellationToken = default(CancellationToken));
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new DiskFileSystem();
    }

    internal class DiskFileSystem : IFileSystem
    {
        public Task<IFile> GetFileFromPathAsync(string path, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.FromResult<IFile>(File.Exists(path) ? new DiskFile(path) : null);
        }
    }

    internal class DiskFile : IFile
    {
        public DiskFile(string path)
        {
            Path = path;
        }

        public string Name => System.IO.Path.GetFileName(Path);
        public string Path { get; }

        /// <summary>
        /// The cancellation token is never read here, while PCLStorage honours it before opening
        /// the file.
        /// </summary>
        public Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.FromResult<Stream>(fileAccess == FileAccess.Read
                ? File.OpenRead(Path)
                : File.Open(Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite));
        }
    }
}

namespace ExifLib
{
    using MetadataExtractor;
    using MetadataExtractor.Formats.Exif;
    using MetadataExtractor.Formats.Jpeg;

    public enum ExifGpsLatitudeRef { Unknown, North, South }

    public enum ExifGpsLongitudeRef { Unknown, East, West }

    public class JpegInfo
    {
        public ExifGpsLatitudeRef GpsLatitudeRef { get; set; }
        public ExifGpsLongitudeRef GpsLongitudeRef { get; set; }
        public double[] GpsLatitude { get; set; } = new double[0];
        public double[] GpsLongitude { get; set; } = new double[0];
        public string DateTimeOriginal { get; set; }
    }

    public static class ExifReader
    {
        public static JpegInfo ReadJpeg(Stream stream)
        {
            var directories = JpegMetadataReader.ReadMetadata(stream);
            var info = new JpegInfo();
            var gps = directories.OfType<GpsDirectory>().FirstOrDefault();
            if (gps != null)
            {
                var latitudeRef = gps.GetString(GpsDirectory.TagLatitudeRef);
                var longitudeRef = gps.GetString(GpsDirectory.TagLongitudeRef);
                info.GpsLatitudeRef = latitudeRef == "N" ? ExifGpsLatitudeRef.North
                    : latitudeRef == "S" ? ExifGpsLatitudeRef.South : ExifGpsLatitudeRef.Unknown;
                info.GpsLongitudeRef = longitudeRef == "E" ? ExifGpsLongitudeRef.East
                    : longitudeRef == "W" ? ExifGpsLongitudeRef.West : ExifGpsLongitudeRef.Unknown;
                info.GpsLatitude = ReadDegrees(gps, GpsDirectory.TagLatitude);
                info.GpsLongitude = ReadDegrees(gps, GpsDirectory.TagLongitude);
            }

            info.DateTimeOriginal = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault()
                ?.GetString(ExifDirectoryBase.TagDateTimeOriginal);
            return info;
        }

        private static double[] ReadDegrees(GpsDirectory gps, int tag)
        {
            var rationals = gps.GetRationalArray(tag);
            return rationals?.Select(r => r.ToDouble()).ToArray() ?? new double[0];
        }
    }
}

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// The secret and the services are ignored here, so nothing starts, while App Center's
        /// Start begins each listed service with that secret.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
        }
    }
}
