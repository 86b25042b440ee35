/*
 * Raised when device location is off, before any position read.
 */
using System;

namespace Core.Location
{
    public class LocationTurnedOffException : Exception
    {
    }
}
