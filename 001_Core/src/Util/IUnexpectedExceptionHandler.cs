/*
 * Contract for reporting an exception to error tracking.
 */
using System;

namespace Core.Util
{
    public interface IUnexpectedExceptionHandler
    {
        void TrackError(Exception exception);
    }
}
