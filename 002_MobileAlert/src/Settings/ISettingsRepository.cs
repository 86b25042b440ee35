/*
 * Key-value settings storage with typed async reads, a Try read variant, async saves and a
 * synchronous key check.
 */
using System.Threading.Tasks;

namespace MobileAlert.Settings
{
    public interface ISettingsRepository
    {
        bool ContainsKey(string key);

        Task<T> ReadSettingAsync<T>(string key);

        Task<T> TryReadSettingAsync<T>(string key);

        Task SaveSettingAsync<T>(string key, T value);
    }
}
