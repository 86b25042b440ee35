/*
 * Connectivity state with one flag for network availability, given at construction; the setter is
 * private.
 */
using System;

namespace Core.Connectivity
{
    public class ConnectivityState
    {
        public bool IsNetworkAvailable { get; private set; }
        
        [Obsolete]
        public ConnectivityState()
        {
        }
        
        public ConnectivityState(bool isNetworkAvailable)
        {
            IsNetworkAvailable = isNetworkAvailable;
        }
    }
}
