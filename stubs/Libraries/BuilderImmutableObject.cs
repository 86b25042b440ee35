// Stand-in for BuilderImmutableObject: copies an object and sets properties on the copy, private setters included.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace BuilderImmutableObject
{
    public static class Builder
    {
        /// <summary>Called as Builder.Set(obj, ...) or obj.Set(...); the original is left as it was.</summary>
        public static Builder<T> Set<T, TValue>(this T source, Expression<Func<T, TValue>> property, TValue value)
        {
            return new Builder<T>(source).Set(property, value);
        }
    }

    public class Builder<T>
    {
        private readonly T source;
        private readonly List<KeyValuePair<PropertyInfo, object>> changes = new List<KeyValuePair<PropertyInfo, object>>();

        public Builder(T source)
        {
            this.source = source;
        }

        public Builder<T> Set<TValue>(Expression<Func<T, TValue>> property, TValue value)
        {
            var member = property.Body as MemberExpression
                         ?? throw new ArgumentException("Expected a property of " + typeof(T).Name, nameof(property));
            var info = member.Member as PropertyInfo
                       ?? throw new ArgumentException(member.Member.Name + " is not a property", nameof(property));
            changes.Add(new KeyValuePair<PropertyInfo, object>(info, value));
            return this;
        }

        public T Build()
        {
            var copy = Copy(source);
            foreach (var change in changes)
            {
                var info = change.Key.DeclaringType.GetProperty(change.Key.Name,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info.CanWrite)
                {
                    info.SetValue(copy, change.Value);
                }
                else
                {
                    var field = info.DeclaringType.GetField($"<{info.Name}>k__BackingField",
                                    BindingFlags.Instance | BindingFlags.NonPublic)
                                ?? throw new InvalidOperationException(info.Name + " cannot be set");
                    field.SetValue(copy, change.Value);
                }
            }
            return copy;
        }

        private static readonly MethodInfo MemberwiseCloneMethod =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static T Copy(T value)
        {
            return value == null ? value : (T)MemberwiseCloneMethod.Invoke(value, null);
        }
    }
}
