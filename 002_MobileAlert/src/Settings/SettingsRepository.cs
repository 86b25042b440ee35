using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MobileAlert.Settings
{
    /// <summary>
    /// Keeps each setting as a JSON file in the app's local data folder, so values last across restarts.
    /// </summary>
    public class SettingsRepository : ISettingsRepository
    {
        private static readonly object WriteLock = new object();
        private readonly string folder;

        public SettingsRepository()
        {
            folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "settings");
        }

        private string PathOf(string key) => Path.Combine(folder, key + ".json");

        public bool ContainsKey(string key) => File.Exists(PathOf(key));

        public Task<T> ReadSettingAsync<T>(string key)
        {
            return Task.FromResult(JsonConvert.DeserializeObject<T>(File.ReadAllText(PathOf(key))));
        }

        /// <summary>
        /// Gives the default of T for a missing or unreadable setting.
        /// </summary>
        public async Task<T> TryReadSettingAsync<T>(string key)
        {
            try
            {
                return ContainsKey(key) ? await ReadSettingAsync<T>(key) : default(T);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        public Task SaveSettingAsync<T>(string key, T value)
        {
            var text = JsonConvert.SerializeObject(value);
            lock (WriteLock)
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(PathOf(key), text);
            }
            return Task.CompletedTask;
        }
    }
}
