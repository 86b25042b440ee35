/*
 * Action carrying the incident's category set id; null is accepted and stored as given.
 */
using Core.Redux;

namespace MobileAlert.CategorySet
{
    public class SetIncidentCategorySetIdAction : IAction
    {
        public int? CategorySetId { get; private set; }

        public SetIncidentCategorySetIdAction(int? categorySetId)
        {
            CategorySetId = categorySetId;
        }
    }
}
