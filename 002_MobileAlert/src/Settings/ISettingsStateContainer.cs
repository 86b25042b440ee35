/*
 * Exposes the SettingsState slice, which holds settings such as UseMapToLocate.
 */
namespace MobileAlert.Settings
{
    public interface ISettingsStateContainer
    {
        SettingsState SettingsState { get; }
    }
}
