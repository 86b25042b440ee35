/*
 * Store state that wraps one sequence of privacy policy acceptations, set only by the constructor,
 * and hands its equality and hashing to the default comparer for that sequence.
 */
using System;
using System.Collections.Generic;

namespace MobileAlert.CategorySetPrivacyPolicy.Store
{
	public class CategorySetPrivacyPolicyStoreState : IEquatable<CategorySetPrivacyPolicyStoreState>
    {
		public IEnumerable<CategorySetPrivacyPolicyAcceptation> Acceptations { get; private set; }

		/// <summary>
		/// Passing true makes every compiled call to this constructor an error.
		/// </summary>
		[Obsolete("Should not be used by application code.", true)]
		public CategorySetPrivacyPolicyStoreState() { }
		public CategorySetPrivacyPolicyStoreState(IEnumerable<CategorySetPrivacyPolicyAcceptation> acceptations)
			=> Acceptations = acceptations;

        #region Operators
        /// <summary>
        /// The comparer falls back to the sequence object's own Equals, so two separate lists with
        /// the same items differ unless their type overrides it.
        /// </summary>
        public bool Equals(CategorySetPrivacyPolicyStoreState obj)
		{
			return obj != null && 
					EqualityComparer<IEnumerable<CategorySetPrivacyPolicyAcceptation>>.Default.
						Equals(Acceptations, obj.Acceptations);
		}

		public override int GetHashCode()
		{
			// A null sequence adds 0, which leaves just the seed.
			var hashCode = -947998741;
			hashCode = hashCode +
					   EqualityComparer<IEnumerable<CategorySetPrivacyPolicyAcceptation>>.Default.GetHashCode(Acceptations);
			return hashCode;
		}

		public static bool operator ==(CategorySetPrivacyPolicyStoreState state1, CategorySetPrivacyPolicyStoreState state2)
		{
			return EqualityComparer<CategorySetPrivacyPolicyStoreState>.Default.Equals(state1, state2);
		}

		public static bool operator !=(CategorySetPrivacyPolicyStoreState state1, CategorySetPrivacyPolicyStoreState state2)
		{
			return !(state1 == state2);
		}
		#endregion
	}
}
