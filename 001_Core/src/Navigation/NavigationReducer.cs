/*
 * Turns navigation actions into a new NavigationState whose stack of page names says which pages
 * NavigationService should show, the top being the current page. Each call copies the previous
 * stack, changes the copy and returns it through Builder, so the previous state's stack is never
 * altered. Push, back, pop-to-root and go-to-root change the stack, while exit, suspend and resume
 * only set a flag. A null previous state starts from an empty stack with both flags false.
 */
namespace Core.Navigation
{
    using System.Collections.Generic;
    using System.Linq;
    using BuilderImmutableObject;
    using Core.Redux;

    /// <summary>
    /// Navigation reducer.
    /// </summary>
    public class NavigationReducer : IReducer<NavigationState>
    {
        /// <summary>
        /// Navigation reducer.
        /// </summary>
        /// <param name="previousState">The previous state if any</param>
        /// <param name="action">The action to be applied</param>
        public NavigationState Reduce(NavigationState previousState, IAction action)
        {
            if (previousState == null)
            {
                previousState = new NavigationState(new Stack<string>(), false, false, null);
            }

            Stack<string> newNavigationStack;
            if (previousState.NavigationStack != null)
            {
                // Enumerating a Stack goes top first and the constructor pushes in order, so
                // reversing keeps the order: B on top of A enumerates [B, A], and the reversed
                // copy pushes A then B, leaving B on top.
                newNavigationStack = new Stack<string>(previousState.NavigationStack.Reverse());
            }
            else
            {
                newNavigationStack = new Stack<string>();
            }

            if (action is GoToPageAction goToPageAction)
            {
                var parameter = goToPageAction.Arg;

                // On an empty stack the first page is pushed without the same-page test, since
                // First() would throw on an empty stack.
                if (newNavigationStack.Count == 0)
                {
                    newNavigationStack.Push(goToPageAction.PageName);
                    return Builder.Set(previousState, v => v.NavigationStack, newNavigationStack)
                                  .Set(v => v.Parameter, parameter)
                                  .Build();
                }

                // Pushing the page already on top falls through the other checks to the final
                // return, leaving the stack and Parameter unchanged.
                if (newNavigationStack.First() != goToPageAction.PageName)
                {
                    newNavigationStack.Push(goToPageAction.PageName); // do not browse the same page multiple times in a row
                    return Builder.Set(previousState, v => v.NavigationStack, newNavigationStack)
                                  .Set(v => v.Parameter, parameter)
                                  .Build();
                }
            }

            if (action is GoBackAction)
            {
                // The bottom entry is never popped, so going back from the root page returns the
                // same one-entry stack.
                if (newNavigationStack.Count > 1)
                {
                    newNavigationStack.Pop();
                }

                // Parameter keeps the argument of the last push.
                return Builder.Set(previousState, v => v.NavigationStack, newNavigationStack)
                              .Build();
            }

            if (action is PopToRootAction)
            {
                // Keeps only the bottom entry; an empty stack stays empty.
                while (newNavigationStack.Count > 1)
                {
                    newNavigationStack.Pop();
                }

                return Builder.Set(previousState, v => v.NavigationStack, newNavigationStack)
                              .Build();
            }

            if (action is GoToRootAction goToRootAction)
            {
                // Unlike PopToRootAction, all old entries are dropped and any page name becomes
                // the new bottom.
                newNavigationStack = new Stack<string>();
                newNavigationStack.Push(goToRootAction.PageName);

                return Builder.Set(previousState, v => v.NavigationStack, newNavigationStack)
                              .Build();
            }

            if (action is ExitAppAction)
            {
                // Lifecycle actions leave the copied stack aside and return the state with only
                // their flag changed.
                return Builder.Set(previousState, v => v.IsAppClosed, true)
                              .Build();
            }

            if (action is SuspendAppAction)
            {
                return Builder.Set(previousState, v => v.IsAppSuspended, true)
                              .Build();
            }

            if (action is ResumeAppAction)
            {
                return Builder.Set(previousState, v => v.IsAppSuspended, false)
                              .Build();
            }

            return previousState;
        }
    }
}
