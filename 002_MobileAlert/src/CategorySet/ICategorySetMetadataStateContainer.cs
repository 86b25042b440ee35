/*
 * Exposes the async operation state of the category-set metadata load.
 */
using Core.Redux;

namespace MobileAlert.CategorySet
{
    public interface ICategorySetMetadataStateContainer
    {
        AsyncOperationState<CategorySetMetadata> CategoriesSetMetadata { get; }
    }
}
