/*
 * Holds one asynchronous operation's status, optional error and value; the setters are private, so
 * code outside the class reads these properties but can't assign them directly.
 */
using System;

namespace Core.Redux
{
    public class AsyncOperationState<T>
    {
        public StatusName StatusName { get; private set; }
        public Exception Error { get; private set; }
        public T Value { get; private set; }

        [Obsolete]
        public AsyncOperationState()
        { }

        /// <summary>
        /// Leaves Error null.
        /// </summary>
        public AsyncOperationState(StatusName statusName, T value)
        {
            this.StatusName = statusName;
            this.Value = value;
        }

        /// <summary>
        /// Rejects an error status that has no exception: new
        /// AsyncOperationState&lt;int&gt;(StatusName.Error, null, 0) throws ArgumentException,
        /// while any other status accepts a null error.
        /// </summary>
        public AsyncOperationState(StatusName statusName, Exception error, T value)
        {
            if (statusName == StatusName.Error && error == null)
                throw new ArgumentException($"Cannot set {nameof(StatusName)}.{StatusName.Error}" +
                                            $" when {nameof(error)} is null.");

            this.StatusName = statusName;
            this.Error = error;
            this.Value = value;
        }
    }
}
