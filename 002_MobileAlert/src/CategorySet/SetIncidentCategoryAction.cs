using Core.Redux;

namespace MobileAlert.CategorySet
{
    /// <summary>
    /// Create action on set incident category in redux store.
    /// </summary>
    public class SetIncidentCategoryAction : IAction
    {
        public Category Category { get; private set; }

        public string CurrentCategoriesVersion { get; private set; }

        /// <summary>
        /// Stores the values as given; null is not rejected.
        /// </summary>
        public SetIncidentCategoryAction(Category category, string currentCategoriesVersion)
        {
            Category = category;
            CurrentCategoriesVersion = currentCategoriesVersion;
        }
    }
}
