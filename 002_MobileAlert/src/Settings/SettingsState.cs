/*
 * Holds each stored setting as a Setting<T> carrying reading and saving flags with its value, plus
 * the phone-number delete status. Its values are set only by the constructor, so SettingsReducer
 * builds a new instance for each change. A setting can be null before its first read, and the
 * reducer then treats it as having no value.
 */
using Core.Redux;
using MobileAlert.Eula;

namespace MobileAlert.Settings
{
    public class SettingsState
    {
        public Setting<bool> UseMapToLocate { get; private set; }
        public Setting<bool> KeepMeInformed { get; private set; }
        public Setting<string> Country { get; private set; }
        public Setting<string> PhoneNumber { get; private set; }
        public Setting<string> PhoneCode { get; private set; }
        public Setting<EulaState> Eula { get; private set; }
        /// <summary>
        /// A plain status rather than a Setting, changed only by the delete actions.
        /// </summary>
        public StatusName DeletingPhoneNumberStatus { get; private set; }
        public Setting<int> LocatePermissionCalledNumber { get; private set; }

        public SettingsState(Setting<bool> useMapToLocate, Setting<bool> keepMeInformed, Setting<string> country,
            Setting<string> phoneNumber, Setting<string> phoneCode, Setting<EulaState> eula,
            StatusName deletingPhoneNumberStatus, Setting<int> locatePermissionCalledNumber)
        {
            UseMapToLocate = useMapToLocate;
            KeepMeInformed = keepMeInformed;
            Country = country;
            PhoneNumber = phoneNumber;
            PhoneCode = phoneCode;
            Eula = eula;
            DeletingPhoneNumberStatus = deletingPhoneNumberStatus;
            LocatePermissionCalledNumber = locatePermissionCalledNumber;
        }
    }
}
