/*
 * Raised when the device location read is cancelled, then reported as a timeout.
 */
using System;

namespace Core.Location
{
    public class LocationTimeoutException : Exception
    {
    }
}
