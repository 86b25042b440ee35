using Core.Redux;

namespace MobileAlert.CategorySet
{
    /// <summary>
    /// Create action on cancel categories set load.
    /// </summary>
    public class SetEmptyCategoryMetadataAction : IAction
    {
    }
}
