/*
 * Turns settings actions into a new SettingsState. Read and save starts mark the setting named by
 * the key as reading or saving and keep its value. Their completions clear both flags and take the
 * action's value. Phone-number delete actions change only the delete status. An unknown action or
 * key returns the previous state object itself.
 */
using BuilderImmutableObject;
using Core.Redux;
using MobileAlert.Eula;
using MobileAlert.Settings.Actions;

namespace MobileAlert.Settings
{
    /// <summary>
    /// Keeps each setting under the key it is read and saved with; keys with no setting here are ignored.
    /// </summary>
    public class SettingsReducer : IReducer<SettingsState>
    {
        public SettingsState Reduce(SettingsState previousState, IAction action)
        {
            switch (action)
            {
                case ReadSettingStartAction start:
                    return With(previousState, start.Key, isReading: true, isSaving: false, value: null, keepValue: true);
                case ReadSettingCompleteAction complete:
                    return With(previousState, complete.Key, isReading: false, isSaving: false, value: complete.Value, keepValue: false);
                case SaveSettingStartAction start:
                    return With(previousState, start.Key, isReading: false, isSaving: true, value: null, keepValue: true);
                case SaveSettingCompleteAction complete:
                    return With(previousState, complete.Key, isReading: false, isSaving: false, value: complete.Value, keepValue: false);
                case DeletePhoneNumberStartAction _:
                    return Builder.Set(previousState, v => v.DeletingPhoneNumberStatus, StatusName.Deleting).Build();
                case DeletePhoneNumberCompletedAction completed:
                    return Builder.Set(previousState, v => v.DeletingPhoneNumberStatus, completed.StatusName).Build();
                default:
                    return previousState;
            }
        }

        /// <summary>
        /// Builds the replacement setting. With keepValue the old value stays, or missing when
        /// there was no setting yet. Otherwise the action's value is used only if it is a T. A
        /// string "true" for a bool setting becomes false, and a boxed long 3 for an int setting
        /// becomes 0, since it is not an int.
        /// </summary>
        private static Setting<T> Update<T>(Setting<T> previous, bool isReading, bool isSaving, object value, bool keepValue, T missing = default(T))
        {
            var newValue = keepValue ? (previous != null ? previous.Value : missing) : (value is T typed ? typed : missing);
            return new Setting<T>(isReading, isSaving, newValue);
        }

        /// <summary>
        /// Copies every setting, swaps in the one named by key, which must match exactly including
        /// case, and carries the delete status over unchanged.
        /// </summary>
        private static SettingsState With(SettingsState s, string key, bool isReading, bool isSaving, object value, bool keepValue)
        {
            var useMapToLocate = s.UseMapToLocate;
            var keepMeInformed = s.KeepMeInformed;
            var country = s.Country;
            var phoneNumber = s.PhoneNumber;
            var phoneCode = s.PhoneCode;
            var eula = s.Eula;
            var locatePermissionCalledNumber = s.LocatePermissionCalledNumber;
            switch (key)
            {
                case "UseMapToLocate": useMapToLocate = Update(useMapToLocate, isReading, isSaving, value, keepValue); break;
                case "KeepMeInformed": keepMeInformed = Update(keepMeInformed, isReading, isSaving, value, keepValue); break;
                case "Country": country = Update(country, isReading, isSaving, value, keepValue); break;
                case "PhoneNumber": phoneNumber = Update(phoneNumber, isReading, isSaving, value, keepValue); break;
                case "PhoneCode": phoneCode = Update(phoneCode, isReading, isSaving, value, keepValue); break;
                // Terms never accepted read as a refusal, so the first-page check always has a value to look at.
                case "Eula": eula = Update(eula, isReading, isSaving, value, keepValue, new EulaState(false, null, null, false)); break;
                case "LocatePermissionCalledNumber": locatePermissionCalledNumber = Update(locatePermissionCalledNumber, isReading, isSaving, value, keepValue); break;
                // Returning early skips the rebuild, so an unrecognized key gives back the same
                // state instance.
                default: return s;
            }

            return new SettingsState(useMapToLocate, keepMeInformed, country, phoneNumber, phoneCode, eula,
                s.DeletingPhoneNumberStatus, locatePermissionCalledNumber);
        }
    }
}
