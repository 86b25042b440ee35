/*
 * Builds asynchronous store actions that read or write one setting through the repository. Each
 * action dispatches a start action, awaits the repository, then dispatches a completion action
 * carrying the key and value.
 */
using System;
using Core.Redux;
using MobileAlert.Settings.Actions;

namespace MobileAlert.Settings
{
    public class SettingsActionCreator : ISettingsActionCreator
    {
        private readonly ISettingsRepository settingsRepository;

        public AsyncActionsCreator<ISettingsStateContainer> ReadSetting<T>(string settingKey)
        {
            return async (Dispatcher dispatch, Func<ISettingsStateContainer> getState) =>
            {
                dispatch(new ReadSettingStartAction(settingKey));

                // A missing key still completes, with a null value, so the reading state ends
                // either way.
                if (settingsRepository.ContainsKey(settingKey))
                {
                    T value = await settingsRepository.ReadSettingAsync<T>(settingKey);
                    dispatch(new ReadSettingCompleteAction(settingKey, value));
                }
                else
                {
                    dispatch(new ReadSettingCompleteAction(settingKey, null));
                }
            };
        }

        public AsyncActionsCreator<ISettingsStateContainer> WriteSetting<T>(string settingKey, T settingValue)
        {
            return async (Dispatcher dispatch, Func<ISettingsStateContainer> getState) =>
            {
                dispatch(new SaveSettingStartAction(settingKey));
                // If the save throws, the completion action is not dispatched.
                await settingsRepository.SaveSettingAsync(settingKey, settingValue);
                dispatch(new SaveSettingCompleteAction(settingKey, settingValue));
            };
        }

        public SettingsActionCreator(ISettingsRepository settingsRepository)
        {
            this.settingsRepository = settingsRepository;
        }
    }
}
