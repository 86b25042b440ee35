/*
 * Describes an item by key, status name and the runtime type of its value.
 */
using Core.Redux;
using System;

namespace MobileAlert.Common
{
    public interface ISendingItem
    {
        string Key { get; }

        StatusName StatusName { get; }

        Type ValueType { get; }
    }
}
