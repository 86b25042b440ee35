/*
 * Combines the culture reducer and the country-list reducer into one reducer for DeviceDataState,
 * handing each action to both and building the new state from their two results.
 */
using Core.Redux;
using System.Collections.Generic;
using System.Globalization;

namespace MobileAlert.DeviceData
{
    public class DeviceDataReducer : IReducer<DeviceDataState>
    {
        private IReducer<CultureInfo> deviceCultureReducer;
        private IReducer<IEnumerable<Country>> countiresReducer;

        public DeviceDataReducer(
           IReducer<CultureInfo> deviceCultureReducer,
           IReducer<IEnumerable<Country>> countiresReducer)
        {
            this.deviceCultureReducer = deviceCultureReducer;
            this.countiresReducer = countiresReducer;
        }

        /// <summary>
        /// A new DeviceDataState is built for every action, even when neither part changes;
        /// previousState must not be null because its fields are read directly.
        /// </summary>
        public DeviceDataState Reduce(DeviceDataState previousState, IAction action)
        {
            return new DeviceDataState
               (
               deviceCultureReducer.Reduce(previousState.DeviceCulture, action),
               countiresReducer.Reduce(previousState.CountriesList, action)
               );
        }
    }
}
