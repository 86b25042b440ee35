using Core.Redux;

namespace MobileAlert.Settings.Actions
{
    /// <summary>
    /// Value is null when the key was never saved.
    /// </summary>
    public class ReadSettingCompleteAction : IAction
    {
        public string Key { get; private set; }
        public object Value { get; private set; }

        public ReadSettingCompleteAction(string key, object value)
        {
            Key = key;
            Value = value;
        }
    }
}
