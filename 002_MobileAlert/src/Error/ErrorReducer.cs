/*
 * Reducer for the error state: a SetNewErrorAction sets both Message and Exception through the
 * Set/Build builder chain, and any other action keeps the previous state.
 */
using BuilderImmutableObject;
using Core.Redux;
using System;

namespace MobileAlert.Error
{
    public class ErrorReducer : IReducer<ErrorState>
    {
        public ErrorState Reduce(ErrorState previousState, IAction action)
        {
            if (action is SetNewErrorAction setNewErrorAction)
            {
                return previousState
                    .Set(v => v.Message, setNewErrorAction.Message)
                    .Set(v => v.Exception, setNewErrorAction.Exception)
                    .Build();
            }

            return previousState;
        }
    }
}
