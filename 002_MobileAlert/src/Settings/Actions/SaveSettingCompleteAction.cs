/*
 * Carries a saved setting's key and untyped value; the reducer keeps the value only if its type
 * matches the setting.
 */
using Core.Redux;

namespace MobileAlert.Settings.Actions
{
    public class SaveSettingCompleteAction : IAction
    {
        public string Key { get; private set; }
        public object Value { get; private set; }

        public SaveSettingCompleteAction(string key, object value)
        {
            Key = key;
            Value = value;
        }
    }
}
