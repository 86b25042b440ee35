/*
 * Holds the device culture and a country list as one value with equality semantics. Equals,
 * GetHashCode and the == and != operators all rest on the same two properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MobileAlert.DeviceData
{
    public class DeviceDataState : IEquatable<DeviceDataState>
    {
        public CultureInfo DeviceCulture { get; private set; }
        public IEnumerable<Country> CountriesList { get; private set; }

        /// <summary>
        /// Leaves both properties null. Equality and hashing still work, because the default
        /// comparers treat two nulls as equal and hash null to zero.
        /// </summary>
        [Obsolete]
        public DeviceDataState()
        {

        }

        public DeviceDataState(CultureInfo deviceCulture, IEnumerable<Country> countriesList)
        {
            DeviceCulture = deviceCulture;
            CountriesList = countriesList;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeviceDataState);
        }

        public bool Equals(DeviceDataState other)
        {
            // The list is compared with its own Equals, so two distinct lists holding the same
            // countries are equal only if the list type overrides Equals.
            return other != null &&
                   EqualityComparer<CultureInfo>.Default.Equals(DeviceCulture, other.DeviceCulture) &&
                   EqualityComparer<IEnumerable<Country>>.Default.Equals(CountriesList, other.CountriesList);
        }

        public override int GetHashCode()
        {
            // Multiplies the running value by a constant and adds each property's hash, so the
            // result depends on both the values and their order.
            var hashCode = -1663195028;
            hashCode = hashCode * -1521134295 + EqualityComparer<CultureInfo>.Default.GetHashCode(DeviceCulture);
            hashCode = hashCode * -1521134295 + EqualityComparer<IEnumerable<Country>>.Default.GetHashCode(CountriesList);
            return hashCode;
        }

        public static bool operator ==(DeviceDataState state1, DeviceDataState state2)
        {
            // The default comparer handles nulls: two nulls give true, one null gives false, and
            // otherwise Equals(DeviceDataState) decides.
            return EqualityComparer<DeviceDataState>.Default.Equals(state1, state2);
        }

        public static bool operator !=(DeviceDataState state1, DeviceDataState state2)
        {
            return !(state1 == state2);
        }
    }
}
