/*
 * Redux middleware that, while diagnostics are on, reports each dispatched action to App Center
 * Analytics. The event is named by the action's ToString() and carries the action's properties
 * from show(). Both device location actions are skipped. Any exception from reporting is caught
 * and written to debug output, and every action is then handed to the next dispatcher unchanged.
 */
using System;
using Core.Redux;
using Microsoft.AppCenter.Analytics;
using Core.Diagnostics;
using Core.Location;

namespace Core.AppCenterEventsLogger
{
    public class AppCenterEventsLogger
    {
        private bool diagnosticsEnablded;
        public AppCenterEventsLogger(bool diagnosticsEnablded)
        {
            this.diagnosticsEnablded = diagnosticsEnablded;
        }

        public Middleware<TState> CreateMiddleware<TState>()
        {            
            return store =>
            {
                return next =>
                {
                    return action =>
                    {
                        if(diagnosticsEnablded == true)
                        {
                            try
                            {
                                if (action is GetDeviceLocationStartAction || action is GetDeviceLocationCompleteAction)
                                {
                                    //there are to many constant getting position events.
                                }
                                else
                                {
                                    var props = action.show();
                                    Analytics.TrackEvent(action.ToString(), props);
                                }
                            }
                            catch (Exception ex)
                            {
                                //analytics doesn't respond
                                System.Diagnostics.Debug.WriteLine($"##Ex: {ex}");
                            }
                        }

                        // This runs outside the check and the try, so the action still reaches
                        // later dispatchers when diagnostics are off or tracking throws.
                        return next(action);
                    };
                };
            };
        }
    }
}
