/*
 * Store action carrying the photo paths to set on the current incident.
 */
using Core.Redux;

namespace MobileAlert.Photo
{
    public class SetIncidentPhotosAction : IAction
    {
        public string[] PhotoPath { get; private set; }

        public SetIncidentPhotosAction(string[] photoPath)
        {
            PhotoPath = photoPath;
        }
    }
}
