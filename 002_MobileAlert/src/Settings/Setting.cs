/*
 * Holds an immutable snapshot of one setting: whether it is being read or saved, and its value;
 * the parameterless constructor leaves all three at their defaults.
 */
namespace MobileAlert.Settings
{
    public class Setting<T>
    {
        [System.Obsolete]
        public Setting()
        {
        }

        public Setting(bool isReading, bool isSaving, T settingValue)
        {
            IsReading = isReading;
            IsSaving = isSaving;
            Value = settingValue;
        }

        public bool IsReading { get; private set; }

        public bool IsSaving { get; private set; }

        public T Value { get; private set; }
    }
}
