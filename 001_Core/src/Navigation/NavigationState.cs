/*
 * Holds the page-name stack, whose top is the current page, plus the closed and suspended flags
 * and the argument of the latest push. NavigationReducer builds new instances; NavigationService
 * reads the stack and Parameter.
 */
using System;
using System.Collections.Generic;

namespace Core.Navigation
{
    public class NavigationState
    {
        public Stack<string> NavigationStack { get; private set; }

        public bool IsAppClosed { get; private set; }

        public bool IsAppSuspended { get; private set; }

        public object Parameter { get; private set; }

        [Obsolete]
        public NavigationState()
        {
        }

        public NavigationState(Stack<string> navigationStack, bool isAppClosed, bool isAppSuspended, object parameter)
        {
            NavigationStack = navigationStack;
            IsAppClosed = isAppClosed;
            IsAppSuspended = isAppSuspended;
            Parameter = parameter;
        }
    }
}
