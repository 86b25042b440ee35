using System;
using System.Threading.Tasks;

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
        /// <summary>Turns location on, or asks the user to.</summary>
        Task EnableLocation();
    }
}
