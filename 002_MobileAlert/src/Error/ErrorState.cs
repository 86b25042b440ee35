/*
 * Holds the latest error message and exception, set through the two-argument constructor or
 * through ErrorReducer's builder.
 */
using System;

namespace MobileAlert.Error
{
    public class ErrorState
    {
        public string Message { get; private set; }

        public Exception Exception { get; private set; }

        [Obsolete]
        public ErrorState()
        { }

        public ErrorState(string message, Exception exception)
        {
            Message = message;
            Exception = exception;
        }
    }
}
