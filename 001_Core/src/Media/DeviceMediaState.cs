/*
 * Holds the media picked so far, with the status and error message of the latest media request.
 * DeviceMediaReducer produces new instances instead of changing one, and the parameterless
 * constructor leaves MediaCollection and ErrorMessage null.
 */
namespace Core.Media
{
    using System;
    using System.Collections.Generic;
    using Redux;

    public class DeviceMediaState
    {
        public IReadOnlyCollection<DeviceMediaInfo> MediaCollection { get; private set; }

        public StatusName StatusName { get; private set; }

        public string ErrorMessage { get; private set; }

        [Obsolete]
        public DeviceMediaState()
        {
        }

        public DeviceMediaState(IReadOnlyCollection<DeviceMediaInfo> mediaCollection, StatusName statusName, string errorMessage)
        {
            MediaCollection = mediaCollection;
            StatusName = statusName;
            ErrorMessage = errorMessage;
        }
    }
}
