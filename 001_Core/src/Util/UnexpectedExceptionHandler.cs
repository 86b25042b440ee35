/*
 * Creating an instance starts App Center with Analytics and Crashes for the given app id, and
 * TrackError then reports a handled exception to Crashes.
 */
using System;

namespace Core.Util
{
    public class UnexpectedExceptionHandler : IUnexpectedExceptionHandler
    {
        public UnexpectedExceptionHandler(string appCenterAppId)
        {
            Microsoft.AppCenter.AppCenter.Start(appCenterAppId,
                typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));
        }

        public void TrackError(Exception exception)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(exception);
        }
    }
}
