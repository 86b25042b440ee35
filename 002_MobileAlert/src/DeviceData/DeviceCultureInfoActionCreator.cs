/*
 * Builds a deferred store action that reads a CultureInfo from the injected provider and
 * dispatches it as a SetDeviceCultureAction.
 */
using Core.Redux;
using MobileAlert.Common;
using System;

namespace MobileAlert.DeviceData
{
    public class DeviceCultureInfoActionCreator
    {
        private readonly ICultureInfoProvider deviceCultureInfoProvider;

        public DeviceCultureInfoActionCreator(ICultureInfoProvider deviceCultureInfoProvider)
        {
            this.deviceCultureInfoProvider = deviceCultureInfoProvider ?? throw new ArgumentNullException(nameof(deviceCultureInfoProvider));
        }

        public ActionsCreator<IApplicationState> GetCultureInfo()
        {
            // The culture is read when the store runs this creator, so it reflects the culture at
            // dispatch time rather than at creation.
            return new ActionsCreator<IApplicationState>((dispatch, getState) =>
            {
                dispatch(new SetDeviceCultureAction(deviceCultureInfoProvider.GetCultureInfo()));
            });
        }
    }
}
