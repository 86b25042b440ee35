/*
 * Reducer for the device culture: a SetDeviceCultureAction replaces it with the action's culture,
 * and every other action returns the previous culture unchanged.
 */
using Core.Redux;
using System.Globalization;

namespace MobileAlert.DeviceData
{
    public class DeviceCultureReducer : IReducer<CultureInfo>
    {
        public CultureInfo Reduce(CultureInfo previousState, IAction action)
        {
            if (action is SetDeviceCultureAction setDeviceCultureAction)
            {
                return setDeviceCultureAction.DeviceCultureInfo;
            }
            return previousState;
        }
    }
}
