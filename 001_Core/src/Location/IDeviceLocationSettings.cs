using System;

namespace Core.Location
{
    /// <summary>
    /// Platform location switches and permission prompts.
    /// </summary>
    public interface IDeviceLocationSettings
    {
        bool GetIsLocationEnabled();
        void OpenLocationSettings();
        void ForceLocationPermissionPrompt(Action performOnAuthorizationChange);
    }
}
