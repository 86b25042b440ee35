/*
 * Action carrying a CultureInfo that DeviceCultureReducer stores as the new device culture,
 * replacing the previous one.
 */
using Core.Redux;
using System.Globalization;

namespace MobileAlert.DeviceData
{
    public class SetDeviceCultureAction : IAction
    {
        public CultureInfo DeviceCultureInfo { get; private set; }

        public SetDeviceCultureAction(CultureInfo deviceCultureInfo)
        {
            DeviceCultureInfo = deviceCultureInfo;
        }
    }
}
