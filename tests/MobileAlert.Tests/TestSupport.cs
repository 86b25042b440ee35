/*
 * Sets up test runs of the stub programs as child processes, and builds the inputs they need. Repo
 * finds the checkout by walking up from the test binaries to the solution file, and gives stub
 * paths, fresh temp folders and free loopback ports. StubProgram starts a stub with dotnet and
 * queues its stdout lines in the background; WaitFor and Drain then move them into Output under a
 * deadline. Backend starts the backend stub and polls it until it answers HTTP. DeviceEnvironment
 * sets and restores process variables, and TestFiles writes small JPEGs, one carrying EXIF GPS
 * tags.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The device stand-ins read the process environment, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MobileAlert.Tests
{
    /// <summary>Where the built programs of this checkout are.</summary>
    public static class Repo
    {
        public static string Root
        {
            get
            {
                var folder = new DirectoryInfo(AppContext.BaseDirectory);
                // Climbs parent folders one at a time until it reaches the folder that holds the
                // solution file.
                while (!File.Exists(Path.Combine(folder.FullName, "MobileAlert.slnx")))
                {
                    folder = folder.Parent;
                }
                return folder.FullName;
            }
        }

        /// <summary>
        /// With a base directory like bin/Debug/net10.0/ this yields "Debug", so the stubs are
        /// loaded from the same build configuration as the tests.
        /// </summary>
        private static string Configuration => new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;

        /// <summary>
        /// For example, Program("Backend") gives Root/stubs/Backend/bin/Debug/net10.0/Backend.dll.
        /// </summary>
        public static string Program(string name) =>
            Path.Combine(Root, "stubs", name, "bin", Configuration, "net10.0", name + ".dll");

        public static string NewFolder()
        {
            // The "N" format gives 32 hex digits with no dashes, so each call gets a new, empty
            // folder; nothing here deletes it.
            var folder = Path.Combine(Path.GetTempPath(), "mobilealert-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static int FreePort()
        {
            // Port 0 lets the OS choose a free port. The listener stops before the port is
            // returned, so the port is only known to be free at that moment.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>One of the stand-in programs, run as the README runs it, its output read line by line.</summary>
    public sealed class StubProgram : IDisposable
    {
        private readonly Process process;
        /// <summary>
        /// Filled by the output event thread. Output holds only the lines a reader has already
        /// taken from here.
        /// </summary>
        private readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        public readonly List<string> Output = new List<string>();

        public StubProgram(string name, string arguments, IDictionary<string, string> environment = null)
        {
            // The dll path is quoted so spaces in the checkout path survive; the arguments are
            // appended as given.
            var start = new ProcessStartInfo("dotnet", $"\"{Repo.Program(name)}\" {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            // A null dictionary adds nothing. The child still inherits the variables of the test
            // process, which DeviceEnvironment may have set.
            foreach (var variable in environment ?? new Dictionary<string, string>())
            {
                start.Environment[variable.Key] = variable.Value;
            }
            process = Process.Start(start);
            // The handler is attached before BeginOutputReadLine starts reading, so no line is
            // missed. Null Data marks the end of the stream and is not queued.
            process.OutputDataReceived += (sender, e) =>
            {
                if (e.Data != null)
                {
                    lines.Add(e.Data);
                }
            };
            process.BeginOutputReadLine();
        }

        public void Send(string line) => process.StandardInput.WriteLine(line);

        /// <summary>The next line that holds the text; fails with all that was printed when none comes in time.</summary>
        public string WaitFor(string text, int seconds = 30)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            // Lines that don't match are consumed and kept only in Output, so a later WaitFor
            // never sees them; wait for texts in the order they are printed.
            while (TryTake(deadline, out var line))
            {
                if (line.Contains(text))
                {
                    return line;
                }
            }
            throw new Xunit.Sdk.XunitException($"'{text}' not printed; output was:\n" + string.Join("\n", Output));
        }

        /// <summary>All lines printed within the time.</summary>
        public List<string> Drain(int milliseconds)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(milliseconds);
            // Returns the whole Output since start, not just the lines taken in this window.
            while (TryTake(deadline, out _))
            {
            }
            return Output;
        }

        /// <summary>The next printed line, kept in Output, if one comes before the deadline.</summary>
        private bool TryTake(DateTime deadline, out string line)
        {
            var left = deadline - DateTime.UtcNow;
            // A negative timeout would throw, so a passed deadline is clamped to zero, which still
            // returns a line already queued.
            if (!lines.TryTake(out line, left > TimeSpan.Zero ? left : TimeSpan.Zero))
            {
                return false;
            }
            Output.Add(line);
            return true;
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                // Kills the whole process tree; WaitForExit then makes sure it is gone before the
                // next test.
                process.Kill(true);
            }
            process.WaitForExit();
        }
    }

    /// <summary>The backend stand-in on a loopback port; the app's own endpoint is port 61000.</summary>
    public sealed class Backend : IDisposable
    {
        public readonly string Url;
        public readonly StubProgram Program;

        public Backend(int port)
        {
            Url = "http://localhost:" + port;
            Program = new StubProgram("Backend", "--urls " + Url);
            using (var client = new System.Net.Http.HttpClient())
            {
                // Tries up to 101 times, 100 ms apart. Any HTTP response, even an error status,
                // counts as ready; after the last attempt the exception propagates.
                for (var attempt = 0; ; attempt++)
                {
                    try
                    {
                        client.GetAsync(Url + "/api/categorysets").Wait();
                        break;
                    }
                    catch (Exception) when (attempt < 100)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }
        }

        public void Dispose() => Program.Dispose();
    }

    /// <summary>Sets environment variables for one test and puts the old values back.</summary>
    public sealed class DeviceEnvironment : IDisposable
    {
        private readonly Dictionary<string, string> previous = new Dictionary<string, string>();

        public DeviceEnvironment Set(string name, string value)
        {
            // Only the first value is saved, so setting the same name twice still restores the
            // value from before the test; a null value removes the variable.
            if (!previous.ContainsKey(name))
            {
                previous[name] = Environment.GetEnvironmentVariable(name);
            }
            Environment.SetEnvironmentVariable(name, value);
            return this;
        }

        public void Dispose()
        {
            foreach (var variable in previous)
            {
                Environment.SetEnvironmentVariable(variable.Key, variable.Value);
            }
        }
    }

    public static class TestFiles
    {
        /// <summary>A JPEG whose EXIF holds only GPS tags: latitude north and longitude east, in degrees, minutes, seconds.</summary>
        public static string GpsJpeg(double[] latitude, double[] longitude)
        {
            // Builds a big-endian ("MM") TIFF block. Its 8-byte header points to IFD0 at 8. IFD0
            // takes 2+12+4 bytes and ends at 26, where the GPS IFD starts. The GPS IFD takes
            // 2+4×12+4 bytes and ends at 80.
            var tiff = new List<byte>();
            void Short(int value) => tiff.AddRange(new[] { (byte)(value >> 8), (byte)value });
            void Long(long value) => tiff.AddRange(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
            void Entry(int tag, int type, int count, long value) { Short(tag); Short(type); Long(count); Long(value); }

            tiff.AddRange(new byte[] { (byte)'M', (byte)'M' });
            Short(42);
            Long(8);
            Short(1);                       // IFD0: one entry, the GPS IFD's offset
            Entry(0x8825, 4, 1, 26);
            Long(0);
            Short(4);                       // GPS IFD at 26, its rationals from 80
            // ASCII values of count 2 ("N" plus NUL) fit in the 4-byte value field and are stored
            // left-justified, hence the shift by 24.
            Entry(1, 2, 2, 'N' << 24);
            // Three rationals of 8 bytes each are too large to fit inline, so latitude sits at
            // 80–103 and longitude at 104–127; each array must hold exactly three values.
            Entry(2, 5, 3, 80);
            Entry(3, 2, 2, 'E' << 24);
            Entry(4, 5, 3, 104);
            Long(0);
            foreach (var value in latitude.Concat(longitude))
            {
                // Each value becomes a rational with denominator 1000; for example 12.3456 seconds
                // is stored as 12346/1000.
                Long((long)Math.Round(value * 1000));
                Long(1000);
            }

            var exif = new List<byte> { (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0 };
            exif.AddRange(tiff);
            // Writes SOI, then an APP1 segment whose length counts its own 2 bytes: 6 Exif-header
            // bytes + 128 TIFF bytes + 2 = 136. EOI follows directly, with no image data.
            var jpeg = new List<byte> { 0xFF, 0xD8, 0xFF, 0xE1, (byte)((exif.Count + 2) >> 8), (byte)(exif.Count + 2) };
            jpeg.AddRange(exif);
            jpeg.AddRange(new byte[] { 0xFF, 0xD9 });
            var path = Path.Combine(Repo.NewFolder(), "gps.jpg");
            File.WriteAllBytes(path, jpeg.ToArray());
            return path;
        }

        /// <summary>A JPEG with no metadata.</summary>
        public static string PlainJpeg()
        {
            var path = Path.Combine(Repo.NewFolder(), "plain.jpg");
            // Only the start-of-image and end-of-image markers.
            File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            return path;
        }
    }
}
