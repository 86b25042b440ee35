using Core.Redux;

namespace MobileAlert.CategorySet
{
    /// <summary>
    /// Create action on categories set metadata fetch start.
    /// </summary>
    public class GetCategorySetMetadataStartAction : IAction
    {
    }
}
