using System;

namespace Core.Annotations
{
    /// <summary>
    /// Marks a symbol that is used through reflection or a container, so that no checker reports it unused.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
