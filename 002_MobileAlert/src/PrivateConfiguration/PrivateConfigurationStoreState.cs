/*
 * Holds a snapshot of private configuration, a token sequence plus one token name and value, and
 * gives it value equality over all three properties so states can be compared with == and used as
 * dictionary keys.
 */
using System.Collections.Generic;
using System;

namespace MobileAlert.PrivateConfiguration
{
    public class PrivateConfigurationStoreState : IEquatable<PrivateConfigurationStoreState>
    {
        public IEnumerable<PrivateConfigurationToken> Tokens { get; private set; }
        public string TokenName { get; private set; }
        public string TokenValue { get; private set; }

        [Obsolete]
        public PrivateConfigurationStoreState()
        {
            //Necessary for JSON conversion
        }

        public PrivateConfigurationStoreState(IEnumerable<PrivateConfigurationToken> tokens,
            string tokenName,
            string tokenValue)
        {
            // The sequence reference is stored as given, not copied, so later changes to the
            // caller's collection show through this state.
            Tokens = tokens;
            TokenName = tokenName;
            TokenValue = tokenValue;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PrivateConfigurationStoreState);
        }

        public bool Equals(PrivateConfigurationStoreState other)
        {
            // Tokens match only when their own Equals says so, usually reference identity, so two
            // separate lists holding the same tokens compare unequal.
            return other != null &&
                   EqualityComparer<IEnumerable<PrivateConfigurationToken>>.Default.Equals(Tokens, other.Tokens) &&
                   TokenName == other.TokenName &&
                   TokenValue == other.TokenValue;
        }

        public override int GetHashCode()
        {
            // Hashing only Tokens stays consistent with Equals, since equal states share equal
            // Tokens; a null Tokens hashes to 0.
            return 1439444843 + EqualityComparer<IEnumerable<PrivateConfigurationToken>>.Default.GetHashCode(Tokens);
        }

        public static bool operator ==(PrivateConfigurationStoreState state1, PrivateConfigurationStoreState state2)
        {
            // The default comparer handles nulls: two null states are equal, and null against
            // non-null is not.
            return EqualityComparer<PrivateConfigurationStoreState>.Default.Equals(state1, state2);
        }

        public static bool operator !=(PrivateConfigurationStoreState state1, PrivateConfigurationStoreState state2)
        {
            return !(state1 == state2);
        }
    }
}
