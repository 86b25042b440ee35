/*
 * Runs a function on the main thread and exposes its result or exception as a task. Initialize
 * must be called with the main thread's id before IsOnMainThread gives a meaningful answer.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Core.Util
{
    public static class ThreadUtils
    {
        public static int MainThreadId { get; private set; }

        public static void Initialize(int mainThreadId)
        {
            MainThreadId = mainThreadId;
        }

        public static bool IsOnMainThread => Environment.CurrentManagedThreadId == MainThreadId;

        public static Task<T2> BeginInvokeOnMainThreadAsync<T1, T2>
            (Func<T1, T2> func, T1 parameter)
        {
            var completionSource = new TaskCompletionSource<T2>();

            // When the caller is already on the main thread, the function runs right away and the
            // returned task is already complete. Otherwise the function is queued and the task
            // completes later.
            if (IsOnMainThread)
            {
                invokeFunction(func,parameter,completionSource);
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    invokeFunction(func, parameter, completionSource);
                });
            }
            return completionSource.Task;
        }

        public static void invokeFunction<T1, T2>
            (Func<T1, T2> func, T1 parameter,TaskCompletionSource<T2> completionSource)
        {
            // An exception from func is stored in the task and surfaces to whoever awaits it.
            try
            {
                T2 result = func(parameter);
                completionSource.SetResult(result);
            }
            catch (Exception exception)
            {
                completionSource.SetException(exception);
            }
        }

    }
}
