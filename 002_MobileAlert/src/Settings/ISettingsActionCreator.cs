/*
 * Contract for async actions that read or write one typed setting by key, scoped to settings
 * state.
 */
using Core.Redux;

namespace MobileAlert.Settings
{
    public interface ISettingsActionCreator
    {
        AsyncActionsCreator<ISettingsStateContainer> ReadSetting<T>(string settingKey);

        AsyncActionsCreator<ISettingsStateContainer> WriteSetting<T>(string settingKey, T settingValue);
    }
}
