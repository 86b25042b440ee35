/*
 * Action reporting an error; ErrorReducer copies its Message and Exception into ErrorState, and
 * neither value is checked for null.
 */
using Core.Redux;
using System;

namespace MobileAlert.Error
{
    public class SetNewErrorAction : IAction
    {
        public string Message { get; private set; }

        public Exception Exception { get; private set; }

        public SetNewErrorAction(string message, Exception exception)
        {
            Message = message;
            Exception = exception;
        }
    }
}
